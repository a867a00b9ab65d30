/*
 * Gives ShowAdsAvailability readable checks, each true for exactly one enum member, so callers
 * such as AdsButton can test a state without writing out the comparison.
 */
namespace UI.UGUI
{
    public static class AdsExtensions
    {
        public static bool Available(this ShowAdsAvailability adsAvailability) => adsAvailability == ShowAdsAvailability.Available;
        public static bool NotAvailable(this ShowAdsAvailability adsAvailability) => adsAvailability == ShowAdsAvailability.NotAvailable;
        public static bool NeedMoreAttempts(this ShowAdsAvailability adsAvailability) => adsAvailability == ShowAdsAvailability.NeedMoreAttempts;
        public static bool Waiting(this ShowAdsAvailability adsAvailability) => adsAvailability == ShowAdsAvailability.Waiting;
    }
}
