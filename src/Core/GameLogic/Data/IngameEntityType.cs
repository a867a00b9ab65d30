/*
 * Byte kinds of in-game entity: player is 0, AI player 10, scene user 100.
 */
namespace Core.GameLogic.Data
{
    public enum IngameEntityType : byte
    {
        Player,
        AIPlayer = 10,
        SceneUser = 100
    }
}
