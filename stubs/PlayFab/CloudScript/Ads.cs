// Stand-in for the game's server code on PlayFab: the rewarded ads' function. The title's limits
// ("adsSettings") and the player's views left (read-only "adsPlayerInfo").
using System;
using PlayFab.Json;

namespace PlayFab.CloudScript
{
    internal static class Ads
    {
        private const string Record = "adsPlayerInfo";

        internal static void Register()
        {
            // A watched ad takes one of the day's views and grants what its type gives.
            Server.Add("rewardAdsView", call =>
            {
                PlayFabBackEnd.Player player = Server.Caller(call);
                JsonObject settings = Server.Title<JsonObject>("adsSettings") ?? new JsonObject();
                JsonObject info = Server.ReadOnly(player, Record);
                int left = Convert.ToInt32(info.TryGetValue("AttemptsLeft", out object attempts) ? attempts : Setting(settings, "ViewsMaxCount"));
                if (left <= 0)
                {
                    return new JsonObject { { "status", "ERROR" }, { "message", "No views left" } };
                }

                switch (Server.Arg(call, "Type"))
                {
                    case "GetSoftCurrencyAds":
                        player.Currency["GD"] = Server.Balance(player, "GD") + Setting(settings, "SoftCurrencyAmount");
                        break;
                    case "GetHardCurrencyAds":
                        player.Currency["MO"] = Server.Balance(player, "MO") + Setting(settings, "HardCurrencyAmount");
                        break;
                    case "PremiumProlongAds":
                        Premium.Prolong(player, TimeSpan.FromMinutes(Setting(settings, "PremiumBoostMinutes")));
                        break;
                    default:
                        return new JsonObject { { "status", "ERROR" }, { "message", "No reward for this ad" } };
                }

                info["AttemptsLeft"] = left - 1;
                Server.WriteReadOnly(player, Record, info);
                return new JsonObject { { "status", "OK" } };
            });
        }

        private static int Setting(JsonObject settings, string key)
        {
            return settings.TryGetValue(key, out object value) ? Convert.ToInt32(value) : 0;
        }
    }
}
