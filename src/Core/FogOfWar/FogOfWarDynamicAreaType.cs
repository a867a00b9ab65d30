/*
 * Whether a dynamic area's fog cells block vision or always stay visible.
 */
namespace Core.FogOfWar
{
    public enum FogOfWarDynamicAreaType
    {
        BlockVision,
        AlwaysVisible
    }
}
