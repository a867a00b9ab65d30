/*
 * Workshop warning kinds: maximum slots reached, or premium needed to use slots.
 */
namespace UI.UGUI
{
    public enum WorkshopWarningOption
    {
        MaximumSlots,
        BuyPremiumToUseSlots
    }
}
