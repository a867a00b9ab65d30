namespace Assets.Scripts.UI.ResultScreen
{
    /// <summary>
    /// The tabs of the finish board.
    /// </summary>
    public enum FinishBoardTabType
    {
        GameResultsTab,
        GameStatisticsTab,
        PlayerProgressTab
    }
}
