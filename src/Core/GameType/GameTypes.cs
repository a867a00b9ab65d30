/*
 * Lists the kinds of game session: multiplayer, single player, local training.
 */
namespace Core.GameType
{
    public enum GameTypes
    {
        Multiplayer,
        SinglePlayer,
        LocalTraining
    }
}
