namespace Core.LoadTestBots
{
    /// <summary>
    /// The steps a load-test bot reports to its orchestrator, in the order it passes them; sent as
    /// one byte.
    /// </summary>
    public enum LoadTestClientStatus : byte
    {
        CreateUser,
        SelectCharacter,
        Matching
    }
}
