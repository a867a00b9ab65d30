// Stand-in for the game's server code on PlayFab: the counters of the tutorial pop-ups shown to a
// player, kept among the player's read-only conditions.
using System;
using PlayFab.Json;

namespace PlayFab.CloudScript
{
    internal static class Popups
    {
        internal static void Register()
        {
            Server.Add("incrementInGamePopupsShows", call =>
            {
                PlayFabBackEnd.Player player = Server.Caller(call);
                string key = Server.Arg(call, "key");
                JsonObject conditions = Server.ReadOnly(player, Server.Conditions);
                int shows = conditions.TryGetValue(key, out object value) ? Convert.ToInt32(value) : 0;
                Server.SetCondition(player, key, shows + 1);
                return new JsonObject { { "status", "OK" } };
            });
        }
    }
}
