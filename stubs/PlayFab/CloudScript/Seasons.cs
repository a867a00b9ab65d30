// Stand-in for the game's server code on PlayFab: the ranked seasons of the title's "SeasonsData"
// (id, start and end in unix milliseconds, rewards by the least rank that earns them) and the
// player's read-only "SeasonStats" of the season last played.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.Json;

namespace PlayFab.CloudScript
{
    internal static class Seasons
    {
        private const string Stats = "SeasonStats";

        internal static void Register()
        {
            // Once the season that the player played has ended, grants the items of the best
            // reward that its highest rank reached, and starts the player's stats of the running season.
            Server.Add("claimSeasonRewards", call =>
            {
                PlayFabBackEnd.Player player = Server.Caller(call);
                long now = Server.UnixMilliseconds(DateTime.UtcNow);
                List<JsonObject> seasons = Server.Title<List<JsonObject>>("SeasonsData") ?? new List<JsonObject>();
                JsonObject current = seasons.FirstOrDefault(s => Convert.ToInt64(s["startDate"]) <= now && now < Convert.ToInt64(s["endDate"]));
                JsonObject stats = Server.ReadOnly(player, Stats);
                JsonObject played = seasons.FirstOrDefault(s => stats.ContainsKey("seasonIndex") && Equals(s["id"], stats["seasonIndex"]));
                if (current == null || played == null || played == current)
                {
                    return new JsonObject { { "status", "NO_SEASON_REWARDS" } };
                }

                long maxRank = Convert.ToInt64(stats["maxRank"]);
                var reward = (played.GetValueOrDefault("rewards") as JsonArray ?? new JsonArray()).OfType<JsonObject>()
                    .Where(r => Convert.ToInt64(r["rank"]) <= maxRank)
                    .OrderBy(r => Convert.ToInt64(r["rank"])).LastOrDefault();
                var items = (reward?["items"] as JsonArray ?? new JsonArray()).Select(i => (string)i).ToList();
                foreach (string itemId in items)
                {
                    Server.Grant(player, Server.DefaultCatalog, itemId);
                }

                Server.WriteReadOnly(player, Stats, new JsonObject { { "seasonIndex", current["id"] }, { "maxRank", 0 }, { "rankedGamesCount", 0 } });
                return new JsonObject
                {
                    { "status", "SEASON_REWARDS_GRANTED" },
                    { "currentSeason", current["id"].ToString() },
                    { "finishedSeasonIndex", played["id"] },
                    { "maxRankAchieved", maxRank },
                    { "grantedItems", JsonWrapper.SerializeObject(items) },
                };
            });
        }
    }
}
