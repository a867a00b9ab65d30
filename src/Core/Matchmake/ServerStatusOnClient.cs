namespace Core.Matchmake
{
    /// <summary>
    /// The match server's stage, as its server data reports it to the client.
    /// </summary>
    public enum ServerStatusOnClient
    {
        Undefined,
        Matching,
        Loading,
        InGame,
        Finished
    }
}
