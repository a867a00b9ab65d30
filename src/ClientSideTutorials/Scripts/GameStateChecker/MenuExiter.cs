namespace ClientSideTutorials.Scripts.GameStateChecker
{
    /// <summary>
    /// State of leaving the menu. While ForbidToRebuildLoadingUI is set, connection changes do not
    /// rebuild the loading (matching) overlay.
    /// </summary>
    public static class MenuExiter
    {
        public static bool ForbidToRebuildLoadingUI { get; set; }
    }
}
