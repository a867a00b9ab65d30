// Stand-in for the game's server code on PlayFab: the miners' functions.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using PlayFab.Json;

namespace PlayFab.CloudScript
{
    internal static class Miner
    {
        /// <summary>The read-only record of the player's miners, in the form the client parses.</summary>
        internal const string Record = "minersInfo";

        private const string NextPart = "DateOfReceiptOfPart";

        internal static void Register()
        {
            // The miner that the player may buy: the first of the catalog's miners not bought yet, offered for a day.
            Server.Add("refreshAvailableForPurchaseMiner", call =>
            {
                PlayFabBackEnd.Player player = Server.Caller(call);
                JsonObject record = Server.ReadOnly(player, Record);
                var bought = record.TryGetValue("boughtMiners", out object list) ? ((JsonArray)list).Select(m => m.ToString()).ToList() : new List<string>();
                record["boughtMiners"] = bought;
                record["activeMinerId"] = Server.Catalog(Server.DefaultCatalog, "Miner").Select(m => m.ItemId).FirstOrDefault(id => !bought.Contains(id));
                record["refreshTime"] = Server.UnixMilliseconds(DateTime.UtcNow.AddDays(1));
                record["discount"] = false;
                Server.WriteReadOnly(player, Record, record);
                return Server.OkWithRecords(player, Record);
            });

            // The player's miner gives out the part of its day (the currencies of its "ItemIssue" bundle) once the day's part is due.
            Server.Add("GiveOutPartMiner", call =>
            {
                PlayFabBackEnd.Player player = Server.Caller(call);
                ItemInstance miner = player.Inventory.FirstOrDefault(i => i.ItemClass == "Miner");
                long now = Server.UnixMilliseconds(DateTime.UtcNow);
                if (miner == null || (miner.CustomData != null && miner.CustomData.TryGetValue(NextPart, out string due) && long.Parse(due) > now))
                {
                    return new JsonObject { { "status", "ERROR" }, { "messageValue", miner == null ? "No miner" : "The part is not due yet" } };
                }

                var issue = (JsonObject)Server.CustomData(PlayFabBackEnd.FindCatalogItem(miner.CatalogVersion, miner.ItemId))["ItemIssue"];
                PlayFabBackEnd.GrantContents(player, issue["Catalog"].ToString(), PlayFabBackEnd.FindCatalogItem(issue["Catalog"].ToString(), issue["ItemId"].ToString()).Bundle);
                miner.CustomData = miner.CustomData ?? new Dictionary<string, string>();
                miner.CustomData[NextPart] = Server.UnixMilliseconds(DateTime.UtcNow.AddDays(1)).ToString();
                return new JsonObject { { "status", "OK" } };
            });
        }
    }
}
