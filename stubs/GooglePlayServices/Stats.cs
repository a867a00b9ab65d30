// Stand-in for the Google Play Services Java bindings (Com.Google.Android.Gms.Games.Stats): the player-stats result object that the game's Stats interface names; nothing is called on it.
namespace Com.Google.Android.Gms.Games.Stats
{
    public class Stats_LoadPlayerStatsResultObject
    {
    }
}
