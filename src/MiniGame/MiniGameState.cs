namespace MiniGame
{
    /// <summary>
    /// GameOver comes first so that a controller not yet started stands still.
    /// </summary>
    public enum MiniGameState
    {
        GameOver,
        PlatformMoved,
        HoleMoved
    }
}
