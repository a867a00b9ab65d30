/*
 * Workshop handler states: empty, locked, ready, in production, produced, or unknown.
 */
namespace UI.UGUI
{
    public enum WorkshopHandlerState
    {
        Empty,
        SlotLocked,
        ContentLocked,
        ReadyForProduction,
        InProduction,
        Produced,
        InProductionReady,
        Unknown
    }
}
