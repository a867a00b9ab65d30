// Stand-in for the game's server code on PlayFab: buying a collectible item (a cloth) and crafting one from its parts.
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
            // The item is given for its catalog price, in the first currency it is priced in.
            Server.Add("buyCollectableItem", call =>
            {
                PlayFabBackEnd.Player player = Server.Caller(call);
                CatalogItem item = PlayFabBackEnd.FindCatalogItem(Server.Arg(call, "catalog"), Server.Arg(call, "itemId"));
                KeyValuePair<string, uint> price = item?.VirtualCurrencyPrices?.FirstOrDefault() ?? default;
                if (price.Key == null || !Server.Pay(player, price.Key, (int)price.Value))
                {
                    return new JsonObject { { "status", "ERROR" }, { "message", "The item can't be bought" } };
                }

                PlayFabBackEnd.Grant(player, Server.Arg(call, "catalog"), item);
                return new JsonObject { { "status", "OK" } };
            });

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
