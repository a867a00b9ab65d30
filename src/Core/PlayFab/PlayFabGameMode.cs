namespace Core.PlayFab
{
    /// <summary>
    /// The back end's game modes that a match server's lobby is registered under: a free server,
    /// one held for a group, or a running match for 2, 6 or 8 players. Sent over the network as
    /// its number.
    /// </summary>
    public enum PlayFabGameMode
    {
        EmptyServer,
        WaitGroupServer,
        InGame2,
        InGame6,
        InGame8
    }
}
