// Stand-in for the game's server code on PlayFab: crafting a collectible item from its parts.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using PlayFab.Json;

namespace PlayFab.CloudScript
{
    internal static class Crafting
    {
        internal static void Register()
        {
            // The item of the player's parts instance is made ("created") once its parts reach the catalog item's "MaxCountLimit".
            Server.Add("createItem", call =>
            {
                PlayFabBackEnd.Player player = Server.Caller(call);
                ItemInstance parts = player.Inventory.FirstOrDefault(i => i.ItemInstanceId == Server.Arg(call, "itemId"));
                JsonObject data = Server.CustomData(parts == null ? null : PlayFabBackEnd.FindCatalogItem(parts.CatalogVersion, parts.ItemId));
                if (parts == null || !data.ContainsKey("MaxCountLimit") || (parts.RemainingUses ?? 0) < Convert.ToInt32(data["MaxCountLimit"])
                    || parts.CustomData?.ContainsKey("created") == true)
                {
                    return new JsonObject { { "status", "ERROR" }, { "message", "The item can't be made" } };
                }

                parts.CustomData = parts.CustomData ?? new Dictionary<string, string>();
                parts.CustomData["created"] = "true";
                return new JsonObject { { "status", "OK" } };
            });
        }
    }
}
