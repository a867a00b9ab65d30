// Stand-in for the game's server code on PlayFab: the workshop's functions (a production queue kept in
// the player's read-only "workshopInfo", the items' "workshopInfo" in the catalog's custom data).
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using PlayFab.Json;

namespace PlayFab.CloudScript
{
    internal static class Workshop
    {
        internal const string Record = "workshopInfo";

        internal static void Register()
        {
            // An item goes into a free slot for its price; it is ready after its production time.
            Server.Add("addToWorkshopQueue", call =>
            {
                PlayFabBackEnd.Player player = Server.Caller(call);
                JsonObject record = Load(player);
                var progress = (JsonArray)record["Progress"];
                CatalogItem item = PlayFabBackEnd.FindCatalogItem(Server.Arg(call, "catalogName"), Server.Arg(call, "itemId"));
                JsonObject info = item == null ? null : Info(item);
                if (info == null || progress.Count >= Slots(Convert.ToInt32(record["Level"])) ||
                    !Server.Pay(player, info["Currency"].ToString(), Convert.ToInt32(info["Price"])))
                {
                    return new JsonObject { { "status", "ERROR" } };
                }

                long now = Server.UnixMilliseconds(DateTime.UtcNow);
                progress.Add(new JsonObject
                {
                    { "ItemId", item.ItemId }, { "CatalogName", Server.Arg(call, "catalogName") }, { "Amount", info["Amount"] },
                    { "StartTime", now }, { "ReadyTime", now + Convert.ToInt64(info["TimeSeconds"]) * 1000 },
                });
                Server.WriteReadOnly(player, Record, record);
                return new JsonObject { { "status", "OK" } };
            });

            // The item of the slot is produced at once for the skip price of its time left, and given out.
            Server.Add("produceItemImmediately", call =>
            {
                PlayFabBackEnd.Player player = Server.Caller(call);
                JsonObject record = Load(player);
                var progress = (JsonArray)record["Progress"];
                int index = Convert.ToInt32(Server.Args(call)["itemIndex"]);
                var slot = index >= 0 && index < progress.Count ? (JsonObject)progress[index] : null;
                long left = slot == null ? 0 : Convert.ToInt64(slot["ReadyTime"]) - Server.UnixMilliseconds(DateTime.UtcNow);
                if (slot == null || left <= 0 ||
                    !Server.Pay(player, Info(PlayFabBackEnd.FindCatalogItem(slot["CatalogName"].ToString(), slot["ItemId"].ToString()))["InstantCurrency"].ToString(), Server.SkipCost((int)(left / 1000))))
                {
                    return new JsonObject { { "status", "ERROR" } };
                }

                slot["ReadyTime"] = Server.UnixMilliseconds(DateTime.UtcNow);
                return Collect(player, record);
            });

            // The items whose production time is up are given out.
            Server.Add("refreshWorshopInfo", call => Collect(Server.Caller(call), Load(Server.Caller(call))));
        }

        /// <summary>Gives out the ready items of the queue: their amounts into the inventory, their experience to the workshop.</summary>
        private static JsonObject Collect(PlayFabBackEnd.Player player, JsonObject record)
        {
            var progress = (JsonArray)record["Progress"];
            List<JsonObject> ready = progress.Cast<JsonObject>().Where(s => Convert.ToInt64(s["ReadyTime"]) <= Server.UnixMilliseconds(DateTime.UtcNow)).ToList();
            var produced = new JsonArray();
            foreach (JsonObject slot in ready)
            {
                CatalogItem item = PlayFabBackEnd.FindCatalogItem(slot["CatalogName"].ToString(), slot["ItemId"].ToString());
                for (int i = 0; i < Convert.ToInt32(slot["Amount"]); i++)
                {
                    PlayFabBackEnd.Grant(player, slot["CatalogName"].ToString(), item);
                }

                record["Experience"] = Convert.ToInt32(record["Experience"]) + Convert.ToInt32(Info(item)["Experience"]);
                progress.Remove(slot);
                produced.Add(new JsonObject { { "ItemId", slot["ItemId"] }, { "CatalogName", slot["CatalogName"] }, { "Amount", slot["Amount"] } });
            }

            record["Level"] = Levels().Count(l => Convert.ToInt32(l["Level"]) > 0 && Convert.ToInt32(l["Experience"]) <= Convert.ToInt32(record["Experience"]));
            Server.WriteReadOnly(player, Record, record);
            var answer = new JsonObject { { "status", "OK" } };
            if (produced.Count > 0)
            {
                answer["grantedItems"] = JsonWrapper.SerializeObject(new JsonObject { { "ProducedItems", produced }, { "RewardedItems", new JsonArray() } });
            }

            return answer;
        }

        private static JsonObject Load(PlayFabBackEnd.Player player)
        {
            JsonObject record = Server.ReadOnly(player, Record);
            if (!record.ContainsKey("Progress"))
            {
                record = new JsonObject { { "Level", 0 }, { "Experience", 0 }, { "Progress", new JsonArray() } };
            }

            return record;
        }

        private static JsonObject Info(CatalogItem item)
        {
            return Server.CustomData(item).TryGetValue("workshopInfo", out object info) ? (JsonObject)info : null;
        }

        private static IEnumerable<JsonObject> Levels()
        {
            return ((JsonArray)Server.Title<JsonObject>("workshopSettings")["Levels"]).Cast<JsonObject>();
        }

        /// <summary>The slots of the workshop's level: the base slots and those that the levels up to it unlock.</summary>
        private static int Slots(int level)
        {
            return Convert.ToInt32(Server.Title<JsonObject>("workshopSettings")["BaseSlots"]) +
                   Levels().Where(l => Convert.ToInt32(l["Level"]) <= level).Sum(l => Convert.ToInt32(l["SlotsUnlocked"]));
        }
    }
}
