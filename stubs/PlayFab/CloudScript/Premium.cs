// Stand-in for the game's server code on PlayFab: premium, kept as the time it ends (read-only
// "premiumTime", unix milliseconds).
using System;
using PlayFab.ClientModels;
using PlayFab.Json;

namespace PlayFab.CloudScript
{
    internal static class Premium
    {
        internal const string Record = "premiumTime";

        internal static void Register()
        {
            // A premium item of the inventory is used up: its time ("premiumTime", seconds) is added to
            // the premium left, or to now when it has run out.
            Server.Add("activatePremium", call =>
            {
                PlayFabBackEnd.Player player = Server.Caller(call);
                ItemInstance instance = player.Inventory.Find(i => i.ItemInstanceId == Server.Arg(call, "pAddInstanceID") && i.ItemClass == "premium");
                if (instance == null)
                {
                    return new JsonObject { { "status", "ERROR" }, { "message", "No premium item" } };
                }

                CatalogItem item = PlayFabBackEnd.FindCatalogItem(instance.CatalogVersion, instance.ItemId);
                player.Inventory.Remove(instance);
                Prolong(player, TimeSpan.FromSeconds(Convert.ToDouble(Server.CustomData(item)["premiumTime"])));
                return new JsonObject { { "status", "OK" }, { Record, player.ReadOnlyData[Record] } };
            });
        }

        internal static void Prolong(PlayFabBackEnd.Player player, TimeSpan time)
        {
            long now = Server.UnixMilliseconds(DateTime.UtcNow);
            long end = player.ReadOnlyData.TryGetValue(Record, out string kept) ? Math.Max(long.Parse(kept), now) : now;
            player.ReadOnlyData[Record] = (end + (long)time.TotalMilliseconds).ToString();
        }
    }
}
