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
            // The parts that the item misses up to its "MaxCountLimit" are given, for their share of its catalog price (in
            // the first currency it is priced in), as the client prices them: the price times the missing parts over the limit.
            Server.Add("buyCollectableItem", call =>
            {
                PlayFabBackEnd.Player player = Server.Caller(call);
                string catalog = Server.Arg(call, "catalog");
                CatalogItem item = PlayFabBackEnd.FindCatalogItem(catalog, Server.Arg(call, "itemId"));
                KeyValuePair<string, uint> price = item?.VirtualCurrencyPrices?.FirstOrDefault() ?? default;
                int parts = Server.PartsLimit(item) ?? 1;
                int missing = parts - (player.Inventory.FirstOrDefault(i => i.ItemId == item?.ItemId && i.CatalogVersion == catalog)?.RemainingUses ?? 0);
                if (price.Key == null || missing <= 0 || !Server.Pay(player, price.Key, (int)Math.Floor(price.Value * ((float)missing / parts))))
                {
                    return new JsonObject { { "status", "ERROR" }, { "message", "The item can't be bought" } };
                }

                PlayFabBackEnd.Grant(player, catalog, item, missing);
                return new JsonObject { { "status", "OK" } };
            });

            // The item of the player's parts instance is made ("created") once its parts reach the catalog item's "MaxCountLimit".
            Server.Add("createItem", call =>
            {
                PlayFabBackEnd.Player player = Server.Caller(call);
                ItemInstance parts = player.Inventory.FirstOrDefault(i => i.ItemInstanceId == Server.Arg(call, "itemId"));
                int? limit = Server.PartsLimit(parts == null ? null : PlayFabBackEnd.FindCatalogItem(parts.CatalogVersion, parts.ItemId));
                if (parts == null || limit == null || (parts.RemainingUses ?? 0) < limit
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
