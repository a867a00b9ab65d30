/*
 * WD base tower spawn areas: Top, Middle and Right, numbered 0 to 2.
 */
namespace Core.GameLogic.AI
{
    public enum WDBaseTowerSpawnAreaType
    {
        Top,
        Middle,
        Right,
    }
}
