// Stand-in for the game's server code on PlayFab: the inventory's functions (the catalog's guns every player
// holds once, a gun's extra copies, old guns converted, obsolete items and excess parts sold).
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using PlayFab.Json;

namespace PlayFab.CloudScript
{
    internal static class Inventory
    {
        internal static void Register()
        {
            // Whether the player holds each free gun of the catalog (not the bare hands, not bought ones), each once.
            Server.Add("isGunsRefreshed", call =>
            {
                PlayFabBackEnd.Player player = Server.Caller(call);
                bool refreshed = FreeGuns().All(gun => player.Inventory.Count(i => i.ItemId == gun.ItemId) == 1);
                return new JsonObject { { "result", refreshed.ToString().ToLowerInvariant() } };
            });

            // The free guns the player lacks are granted; the copies of a gun that the player holds more than once are listed to sell.
            Server.Add("grantAllGunsToUser", call =>
            {
                PlayFabBackEnd.Player player = Server.Caller(call);
                foreach (CatalogItem gun in FreeGuns().Where(gun => !Characters.Owns(player, gun.ItemId)).ToList())
                {
                    PlayFabBackEnd.Grant(player, Server.DefaultCatalog, gun);
                }

                List<string> duplicates = player.Inventory.Where(i => i.ItemClass == "Gun").GroupBy(i => i.ItemId)
                    .SelectMany(copies => copies.Skip(1)).Select(i => i.ItemInstanceId).ToList();
                return new JsonObject { { "status", "OK" }, { "gunsToSell", duplicates } };
            });

            // A copy of a gun that the player holds more than once is taken for the gun's catalog price.
            Server.Add("sellItem", call =>
            {
                PlayFabBackEnd.Player player = Server.Caller(call);
                ItemInstance sold = Instance(player, Server.Arg(call, "itemInstance"));
                if (sold?.ItemClass != "Gun" || player.Inventory.Count(i => i.ItemId == sold.ItemId) < 2)
                {
                    return new JsonObject { { "status", "ERROR" } };
                }

                player.Inventory.Remove(sold);
                PayPrice(player, PlayFabBackEnd.FindCatalogItem(sold.CatalogVersion, sold.ItemId));
                return new JsonObject { { "status", "OK" } };
            });

            // An old gun (class "guns") is taken and the gun that it became ("ConvertTo") given, unless the player holds it.
            Server.Add("convertGun", call =>
            {
                PlayFabBackEnd.Player player = Server.Caller(call);
                ItemInstance old = Instance(player, Server.Arg(call, "itemInstance"));
                CatalogItem item = old == null ? null : PlayFabBackEnd.FindCatalogItem(old.CatalogVersion, old.ItemId);
                if (item?.ItemClass != "guns")
                {
                    return new JsonObject { { "status", "ERROR" } };
                }

                player.Inventory.Remove(old);
                string gun = Server.CustomData(item)["ConvertTo"].ToString();
                if (!Characters.Owns(player, gun))
                {
                    Server.Grant(player, Server.DefaultCatalog, gun);
                }

                return new JsonObject { { "status", "OK" }, { "gun", gun } };
            });

            // An obsolete item is taken for its catalog price.
            Server.Add("sellObsolete", call =>
            {
                PlayFabBackEnd.Player player = Server.Caller(call);
                ItemInstance sold = Instance(player, Server.Arg(call, "itemInstanceId"));
                CatalogItem item = sold == null ? null : PlayFabBackEnd.FindCatalogItem(sold.CatalogVersion, sold.ItemId);
                if (item?.Tags == null || !item.Tags.Contains("obsolete") && !item.Tags.Contains("exchange"))
                {
                    return new JsonObject { { "status", "ERROR" } };
                }

                player.Inventory.Remove(sold);
                PayPrice(player, item);
                return new JsonObject { { "status", "OK" } };
            });

            // The parts of the items above their "MaxCountLimit" are taken, each for the title's chip cost in money.
            Server.Add("sellExcessParts", call =>
            {
                PlayFabBackEnd.Player player = Server.Caller(call);
                List<ItemInstance> items = ((JsonArray)Server.Args(call)["itemInstanceIds"]).Select(id => Instance(player, id?.ToString())).ToList();
                if (items.Any(i => i == null || Excess(i) <= 0))
                {
                    return new JsonObject { { "status", "ERROR" } };
                }

                int parts = items.Sum(Excess);
                foreach (ItemInstance item in items)
                {
                    item.RemainingUses -= Excess(item);
                }

                player.Currency["MO"] = Server.Balance(player, "MO") + parts * Convert.ToInt32(Server.Title<JsonObject>("chipsInfo")["chipCost"]);
                return new JsonObject { { "status", "OK" }, { "soldParts", parts } };
            });
        }

        private static IEnumerable<CatalogItem> FreeGuns()
        {
            return Server.Catalog(Server.DefaultCatalog, "Gun").Where(gun => gun.ItemId != "Gun-Rifle" && (gun.Tags == null || !gun.Tags.Contains("purchasable")));
        }

        /// <summary>The player is paid the item's catalog prices.</summary>
        private static void PayPrice(PlayFabBackEnd.Player player, CatalogItem item)
        {
            foreach (KeyValuePair<string, uint> price in item?.VirtualCurrencyPrices ?? new Dictionary<string, uint>())
            {
                player.Currency[price.Key] = Server.Balance(player, price.Key) + (int)price.Value;
            }
        }

        private static ItemInstance Instance(PlayFabBackEnd.Player player, string itemInstanceId)
        {
            return player.Inventory.FirstOrDefault(i => i.ItemInstanceId == itemInstanceId);
        }

        /// <summary>The uses of the item above its catalog item's "MaxCountLimit" (none without a limit).</summary>
        private static int Excess(ItemInstance item)
        {
            int? limit = Server.PartsLimit(PlayFabBackEnd.FindCatalogItem(item.CatalogVersion, item.ItemId));
            return limit == null ? 0 : Math.Max(0, (item.RemainingUses ?? 0) - limit.Value);
        }
    }
}
