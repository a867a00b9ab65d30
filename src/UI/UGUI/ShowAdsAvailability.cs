/*
 * Ad availability: available, not available, waiting, or needing more attempts.
 */
namespace UI.UGUI
{
    public enum ShowAdsAvailability
    {
        Available,
        NotAvailable,
        Waiting,
        NeedMoreAttempts
    }
}
