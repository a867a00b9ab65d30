// Stand-in for the game's server code on PlayFab: the chests' functions.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using PlayFab.Json;

namespace PlayFab.CloudScript
{
    internal static class Chests
    {
        /// <summary>The read-only record of when each chest container started opening (unix milliseconds, by instance id).</summary>
        internal const string Openings = "chestContainers";

        internal const string Catalog = "chests";

        /// <summary>The chests' item ids, by the client's chest type number.</summary>
        private static readonly string[] TypeItemIds =
        {
            "Chest_basic", "Chest_basic-gold", "Chest_hats", "Chest_social", "Chest_upgrades", "Chest_weaponSkins",
            "Chest_AllIn-Common", "Chest_AllIn-Rare", "Chest_AllIn-Epic", "Chest_Rare", "Chest_Epic",
        };

        internal static void Register()
        {
            // The player's chest containers, each with the time it started opening ("0": not started).
            Server.Add("getChestContainersInfo", call => new JsonObject { { "status", "OK" }, { "chestContainersList", ContainersList(Server.Caller(call)) } });

            // A chest of the type for its purchase cost in details; it starts opening when the chests bought before it are open.
            Server.Add("buyChestContainer", call =>
            {
                PlayFabBackEnd.Player player = Server.Caller(call);
                int type = Convert.ToInt32(Server.Args(call)["chestType"]);
                CatalogItem chest = type >= 0 && type < TypeItemIds.Length ? PlayFabBackEnd.FindCatalogItem(Catalog, TypeItemIds[type]) : null;
                if (chest == null || !Server.Pay(player, "GD", Convert.ToInt32(Server.CustomData(chest)["PurchaseCost"])))
                {
                    return new JsonObject { { "status", "ERROR" }, { "message", "The chest can't be bought" } };
                }

                JsonObject openings = Server.ReadOnly(player, Openings);
                long start = player.Inventory.Where(i => i.ItemClass == "chest").Select(i => End(player, i)).DefaultIfEmpty(0).Max();
                openings[Server.Grant(player, Catalog, chest.ItemId)[0].ItemInstanceId] = Math.Max(start, Server.UnixMilliseconds(DateTime.UtcNow));
                Server.WriteReadOnly(player, Openings, openings);
                return new JsonObject { { "status", "OK" }, { "chestContainersList", ContainersList(player) } };
            });

            // A chest whose opening time is up gives what it holds.
            Server.Add("openChestContainer", call =>
            {
                PlayFabBackEnd.Player player = Server.Caller(call);
                ItemInstance chest = Container(player, Server.Arg(call, "chestInstanceId"));
                if (chest == null || End(player, chest) > Server.UnixMilliseconds(DateTime.UtcNow))
                {
                    return new JsonObject { { "status", "ERROR" }, { "message", "The chest is not open yet" } };
                }

                return Open(player, chest);
            });

            // A chest opened at once, for the skip price of the time it has left (its whole opening time while it waits).
            Server.Add("fastOpenChestContainer", call =>
            {
                PlayFabBackEnd.Player player = Server.Caller(call);
                ItemInstance chest = Container(player, Server.Arg(call, "chestInstanceId"));
                long now = Server.UnixMilliseconds(DateTime.UtcNow);
                long left = chest == null ? 0 : Math.Min(End(player, chest) - Math.Max(Start(player, chest), now), Duration(chest) * 1000L);
                if (chest == null || !Server.Pay(player, "MO", left > 0 ? Server.SkipCost((int)(left / 1000)) : 0))
                {
                    return new JsonObject { { "status", "ERROR" }, { "message", "The chest can't be opened" } };
                }

                return Open(player, chest);
            });
        }

        private static JsonObject Open(PlayFabBackEnd.Player player, ItemInstance chest)
        {
            player.Inventory.Remove(chest);
            JsonObject openings = Server.ReadOnly(player, Openings);
            openings.Remove(chest.ItemInstanceId);
            Server.WriteReadOnly(player, Openings, openings);
            List<ItemInstance> granted = PlayFabBackEnd.GrantContents(player, Catalog, PlayFabBackEnd.Containers[chest.ItemId]);
            return new JsonObject
            {
                { "status", "OK" }, { "grantedItemsInfo", JsonWrapper.SerializeObject(granted) }, { "chestContainersList", ContainersList(player) },
            };
        }

        private static string ContainersList(PlayFabBackEnd.Player player)
        {
            List<List<string>> containers = player.Inventory
                .Where(i => i.ItemClass == "chest")
                .Select(i => new List<string> { i.ItemInstanceId, Start(player, i).ToString() })
                .ToList();
            return JsonWrapper.SerializeObject(containers);
        }

        private static ItemInstance Container(PlayFabBackEnd.Player player, string instanceId)
        {
            return player.Inventory.FirstOrDefault(i => i.ItemClass == "chest" && i.ItemInstanceId == instanceId);
        }

        private static long Start(PlayFabBackEnd.Player player, ItemInstance chest)
        {
            return Server.ReadOnly(player, Openings).TryGetValue(chest.ItemInstanceId, out object start) ? Convert.ToInt64(start) : 0;
        }

        /// <summary>The catalog's opening time of the chest, in seconds.</summary>
        private static int Duration(ItemInstance chest)
        {
            return Convert.ToInt32(Server.CustomData(PlayFabBackEnd.FindCatalogItem(Catalog, chest.ItemId))["OpeningTime"]);
        }

        private static long End(PlayFabBackEnd.Player player, ItemInstance chest)
        {
            return Start(player, chest) + Duration(chest) * 1000L;
        }
    }
}
