namespace Scripts.Core.GameLogic.Aspects
{
	/// <summary>
	/// Game define type of state change.
	/// </summary>
	[System.Serializable]
	public enum WaterBottleState : byte
	{
        /// <summary>
        /// Zero, so a default or unset field reads as Undefined.
        /// </summary>
        Undefined = 0,
        NotCaptured = 1,
        Team0CaptureProgress = 2,
        Team1CaptureProgress = 3,
        InBattle = 4,
        ForceCollectible = 5,
    }
}
