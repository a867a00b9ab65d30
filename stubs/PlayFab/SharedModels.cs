// Stand-in for PlayFab's client SDK (PlayFab.SharedModels): the common bases of every request and result.
namespace PlayFab.SharedModels
{
    public class PlayFabRequestCommon
    {
    }

    public class PlayFabResultCommon
    {
    }
}
