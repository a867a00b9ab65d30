// Stand-in for the game's server code on PlayFab: the unlockable items' functions. The items' required
// level, unlock price (money) and unlock duration (ms) are the title's "unlockableItemsInfo" rows.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.Json;

namespace PlayFab.CloudScript
{
    internal static class Unlockables
    {
        /// <summary>The read-only record of the player's unlocked items: the time each unlock started (unix milliseconds), "" once unlocked.</summary>
        internal const string Record = "unlockItems";

        internal static void Register()
        {
            // The player's unlocked and unlocking items; an unlock whose duration is over is done now and named in "unlockedByTime".
            Server.Add("readPlayerUnlockableItemsState", call =>
            {
                PlayFabBackEnd.Player player = Server.Caller(call);
                JsonObject record = Server.ReadOnly(player, Record);
                var unlockedByTime = new List<string>();
                foreach (string itemId in record.Keys.ToList())
                {
                    List<string> info = Info(itemId);
                    if (info != null && !string.IsNullOrEmpty(record[itemId]?.ToString()) &&
                        Convert.ToInt64(record[itemId]) + long.Parse(info[3]) <= Server.UnixMilliseconds(DateTime.UtcNow))
                    {
                        record[itemId] = "";
                        unlockedByTime.Add(itemId);
                    }
                }

                Server.WriteReadOnly(player, Record, record);
                return new JsonObject
                {
                    { "status", "OK" },
                    { "unlockItems", JsonWrapper.SerializeObject(record) },
                    { "unlockedByTime", JsonWrapper.SerializeObject(unlockedByTime) },
                };
            });

            // An item's unlock timer starts, once the player's level reaches the item's.
            Server.Add("startUnlockPlayerItem", call =>
            {
                PlayFabBackEnd.Player player = Server.Caller(call);
                string itemId = Server.Arg(call, "itemId");
                List<string> info = Info(itemId);
                JsonObject record = Server.ReadOnly(player, Record);
                if (info == null || record.ContainsKey(itemId) || Account.Level(player) < int.Parse(info[1]))
                {
                    return new JsonObject { { "status", "ERROR" }, { "message", "The item can't be unlocked" } };
                }

                string start = Server.UnixMilliseconds(DateTime.UtcNow).ToString();
                record[itemId] = start;
                Server.WriteReadOnly(player, Record, record);
                return new JsonObject { { "status", "OK" }, { "unlockStartDateValue", start } };
            });

            // An item not unlocked yet is unlocked at once for its unlock price.
            Server.Add("payForUnlockPlayerItem", call =>
            {
                PlayFabBackEnd.Player player = Server.Caller(call);
                string itemId = Server.Arg(call, "itemId");
                List<string> info = Info(itemId);
                JsonObject record = Server.ReadOnly(player, Record);
                if (info == null || (record.ContainsKey(itemId) && string.IsNullOrEmpty(record[itemId]?.ToString())) ||
                    !Server.Pay(player, "MO", int.Parse(info[2])))
                {
                    return new JsonObject { { "status", "ERROR" }, { "message", "The item can't be paid for" } };
                }

                record[itemId] = "";
                Server.WriteReadOnly(player, Record, record);
                return new JsonObject { { "status", "OK" } };
            });
        }

        /// <summary>The item's row of "unlockableItemsInfo": id, required level, unlock price, unlock duration.</summary>
        private static List<string> Info(string itemId)
        {
            return Server.Title<Dictionary<string, List<List<string>>>>("unlockableItemsInfo")?.Values.SelectMany(rows => rows).FirstOrDefault(row => row[0] == itemId);
        }
    }
}
