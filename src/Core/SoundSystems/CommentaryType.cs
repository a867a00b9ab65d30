namespace Core.SoundSystems
{
    /// <summary>
    /// A kind of commentator phrase (see CommentatorConfig).
    /// </summary>
    public enum CommentaryType
    {
        WolfsAreComing
    }
}
