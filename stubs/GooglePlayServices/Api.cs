// Stand-in for the Google Play Services Java bindings (Com.Google.Android.Gms.Common.Api): the types the game's binding interfaces name; there is no Android here, so nothing is called on them.
namespace Com.Google.Android.Gms.Common.Api
{
    public class GoogleApiClient
    {
    }

    public class PendingResult<R>
    {
    }

    public class Status
    {
    }
}
