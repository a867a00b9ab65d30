// Stand-in for the game's server code on PlayFab: the quests, kept in the player's read-only
// "quests" record (the quest list with each quest's levels, rewards and progress).
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.Json;

namespace PlayFab.CloudScript
{
    internal static class Quests
    {
        private const string Record = "quests";

        internal static void Register()
        {
            // The reward of the quest's level, once its progress reaches every goal of that level: a
            // currency reward adds its value, another reward grants that many of the item its type
            // names. The quest then goes on at its next level, or leaves the list after its last.
            Server.Add("claimQuestReward", call =>
            {
                PlayFabBackEnd.Player player = Server.Caller(call);
                JsonObject info = Server.ReadOnly(player, Record);
                var quests = info.GetValueOrDefault("quests") as JsonArray ?? new JsonArray();
                var quest = quests.OfType<JsonObject>().FirstOrDefault(q => q["id"] as string == Server.Arg(call, "questId"));
                if (quest == null)
                {
                    return new JsonObject { { "status", "ERROR" }, { "message", "No such quest" } };
                }

                var levels = (JsonArray)quest["levels"];
                int level = Convert.ToInt32(quest["level"]);
                var goals = (JsonObject)((JsonObject)levels[level])["progressStatus"];
                var progress = (JsonObject)quest["progress"];
                if (progress.Any(counter => Convert.ToInt32(counter.Value) < Convert.ToInt32(((JsonObject)goals[counter.Key])["value"])))
                {
                    return new JsonObject { { "status", "ERROR" }, { "message", "The quest is not finished" } };
                }

                foreach (JsonObject reward in ((JsonArray)((JsonObject)levels[level])["reward"]).OfType<JsonObject>())
                {
                    int value = Convert.ToInt32(reward["value"]);
                    if (reward.GetValueOrDefault("currency") is string currency && currency.Length > 0)
                    {
                        player.Currency[currency] = Server.Balance(player, currency) + value;
                    }
                    else
                    {
                        for (int i = 0; i < value; i++)
                        {
                            Server.Grant(player, Server.DefaultCatalog, (string)reward["type"]);
                        }
                    }
                }

                if (level + 1 < levels.Count)
                {
                    quest["level"] = level + 1;
                }
                else
                {
                    quests.Remove(quest);
                }

                Server.WriteReadOnly(player, Record, info);
                return new JsonObject { { "status", "OK" } };
            });
        }
    }
}
