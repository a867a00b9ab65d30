namespace Core.GameLogic.SessionFinisher
{
    /// <summary>
    /// How a match ended, as far as it has.
    /// </summary>
    public enum VictoryState
    {
        NotFinished,
        TeamWon,
        GameDrawed
    }
}
