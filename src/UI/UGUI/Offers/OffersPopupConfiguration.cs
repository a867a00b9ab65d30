/*
 * Offer popup layouts with explicit values 0 to 3; Default is zero.
 */
namespace UI.UGUI.Offers
{
    public enum OffersPopupConfiguration
    {
        Default = 0,
        CurrencyAndContent = 1,
        RandomOneOfCyclic = 2,
        RandomOneOfCyclicAndCommon = 3
    }
}
