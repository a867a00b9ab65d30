/*
 * Display states of an unlockable item, explicitly numbered 0 to 4.
 */
namespace UI.UGUI
{
    public enum UnlockableItemFrontendState
    {
        ItemLockedByLevel = 0,
        ItemLocked = 1,
        ItemUnlocking = 2,
        ItemUnlocked = 3,
        ItemAvailableToBuy = 4
    }
}
