/*
 * Character availability: unlocked, or locked by purchase, by level or by chips.
 */
namespace UI.UGUI
{
    public enum CharacterState
    {
        LockedByNotBought,
        LockedByLevel,
        Unlocked,
        LockedByChips,
    }
}
