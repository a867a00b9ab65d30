namespace Core.GameType
{
    /// <summary>
    /// What kind of game the client plays (ClientSettings.GameType): the online game (the default),
    /// a single player game, or the local training.
    /// </summary>
    public enum GameTypes
    {
        Online = 0,
        SinglePlayer,
        LocalTraining
    }
}
