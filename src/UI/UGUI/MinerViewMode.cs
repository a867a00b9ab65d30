/*
 * Miner view modes for sale, an active miner, or a popup, numbered 0 to 2.
 */
namespace UI.UGUI
{
    public enum MinerViewMode
    {
        ViewForSale = 0,
        ViewForActiveMiner = 1,
        ViewForPopup = 2
    }
}
