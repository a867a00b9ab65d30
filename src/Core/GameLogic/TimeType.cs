namespace Core.GameLogic
{
    /// <summary>
    /// How the match clock runs: counting up, or down to the game length (only then is there
    /// overtime).
    /// </summary>
    public enum TimeType
    {
        Increasing,
        Decreasing
    }
}
