/*
 * Offer kinds with explicit values; Unknown is zero and AllOffers is five.
 */
namespace UI.UGUI.Offers
{
    public enum ShowedOfferType
    {
        Unknown = 0,
        Common = 1,
        Currency = 2,
        Content = 3,
        Miner = 4,
        AllOffers = 5,
        
    }
}
