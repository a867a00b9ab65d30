// Stand-in for the game's server code on PlayFab: the upgrades' functions (the player's upgrade
// records of heroes and items kept in step with the title's upgrade settings).
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using PlayFab.Json;

namespace PlayFab.CloudScript
{
    internal static class Upgrades
    {
        /// <summary>
        /// The read-only record of the player's upgrades: "upgrades" holds "Characteristic_Character": {Level, Time} (Time: when the
        /// running upgrade ends, unix ms; "" when none runs), an item class ("guns", "abilities", ...) holds its items' by id.
        /// </summary>
        internal const string Record = "playerUnlockableUpgradeItems";

        internal static void Register()
        {
            // The player's upgrades are made from the title's settings: a new player has none yet.
            Server.Add("refreshUpgrade", call =>
            {
                Server.SetCondition(Server.Caller(call), "UpgradesRefresh", true);
                return new JsonObject { { "ResultInfo", "OK" } };
            });

            // The heroes' chip upgrades are recounted for the title's chips version; the last batch records it.
            Server.Add("recalculateCharactersUpgrades", call =>
            {
                if (Server.Args(call).TryGetValue("IsLast", out object last) && last is bool isLast && isLast)
                {
                    Server.SetCondition(Server.Caller(call), "ChipsUpgradesVersion", ChipsVersion());
                }

                return new JsonObject { { "ResultInfo", "OK" } };
            });

            Server.Add("StartCharacterUpgrade", call => Start(call, Server.Arg(call, "chipName"), false));
            Server.Add("ImmediateFinishUpgradeByMoney", call => Start(call, Server.Arg(call, "upgradeId").Split('_')[0], true));

            // A running upgrade (a hero's, or an item's of its class) ends at once for the skip price of the time it has left; the
            // first item skip of the abilities, and the first of the other items, is free (its condition marks it used).
            Server.Add("FinishMoneyUpgrade", call =>
            {
                PlayFabBackEnd.Player player = Server.Caller(call);
                string group = Server.Arg(call, "ItemClass") ?? "upgrades", id = Server.Arg(call, "ItemId") ?? Server.Arg(call, "upgradeId");
                string freeSkip = group == "abilities" ? "abilities_free_skip" : "etc_free_skip";
                JsonObject record = Server.ReadOnly(player, Record);
                JsonObject upgrades = Group(record, group);
                (int level, long end) = Current(upgrades, id);
                long left = (end - Server.UnixMilliseconds(DateTime.UtcNow)) / 1000;
                bool free = group != "upgrades" && !Server.ReadOnly(player, Server.Conditions).ContainsKey(freeSkip);
                if (end == 0 || !free && !Server.Pay(player, "MO", Server.SkipCost((int)left)))
                {
                    return new JsonObject { { "status", "ERROR" }, { "messageValue", "ErrorOnFinishUpgradeByMoneys" } };
                }

                if (free)
                {
                    Server.SetCondition(player, freeSkip, true);
                }

                upgrades[id] = new JsonObject { { "Level", level + 1 }, { "Time", "" } };
                Server.WriteReadOnly(player, Record, record);
                return new JsonObject { { "status", "OK" }, { "messageValue", "" } };
            });

            // An item's next level starts for its details price (the missing details bought with money when asked), to end after
            // the level's duration, by the title's table of the item or of its class.
            Server.Add("StartUpgrade", call =>
            {
                PlayFabBackEnd.Player player = Server.Caller(call);
                string group = Server.Arg(call, "ItemClass"), id = Server.Arg(call, "ItemId");
                JsonObject record = Server.ReadOnly(player, Record);
                JsonObject items = Group(record, group);
                (int level, long end) = Current(items, id);
                List<int> costs = Table(group, id, "costsScrap");
                int next = level + 1, missing = next < costs.Count ? costs[next] - Server.Balance(player, "GD") : 0;
                if (end != 0 || next >= costs.Count ||
                    (missing > 0 && !(Server.Args(call).TryGetValue("BuyMissingScrap", out object buy) && buy is bool b && b && Server.Pay(player, "MO", HardPrice(missing)))) ||
                    !Server.Pay(player, "GD", costs[next] - Math.Max(missing, 0)))
                {
                    return new JsonObject { { "status", "ERROR" }, { "messageValue", "ErrorOnUpgrade" } };
                }

                items[id] = new JsonObject { { "Level", level }, { "Time", Server.UnixMilliseconds(DateTime.UtcNow.AddSeconds(Table(group, id, "durations")[next])).ToString() } };
                Server.WriteReadOnly(player, Record, record);
                return new JsonObject { { "status", "OK" }, { "messageValue", "" } };
            });

            // Chips of a hero for money, at the title's chip cost each (from the catalog that holds them).
            Server.Add("buyChips", call =>
            {
                PlayFabBackEnd.Player player = Server.Caller(call);
                int count = Convert.ToInt32(Server.Args(call)["chips_count"]);
                int price = count * Convert.ToInt32(Server.Title<JsonObject>("chipsInfo")["chipCost"]);
                CatalogItem chip = PlayFabBackEnd.FindCatalogItem(null, Server.Arg(call, "chip_name"));
                if (chip == null || count <= 0 || !Server.Pay(player, "MO", price))
                {
                    return new JsonObject { { "status", "ERROR" } };
                }

                for (int i = 0; i < count; i++)
                {
                    PlayFabBackEnd.Grant(player, null, chip);
                }

                return new JsonObject { { "status", "OK" }, { "money", new JsonObject { { "BalanceChange", -price } } } };
            });
        }

        /// <summary>The upgrade record of the characteristic, an upgrade whose time is up counted in: its level and when its running upgrade ends (0: none).</summary>
        private static (int level, long end) Current(JsonObject upgrades, string id)
        {
            if (!upgrades.TryGetValue(id, out object value))
            {
                return (-1, 0);
            }

            var record = (JsonObject)value;
            int level = Convert.ToInt32(record["Level"]);
            long end = string.IsNullOrEmpty(record["Time"]?.ToString()) ? 0 : Convert.ToInt64(record["Time"]);
            return end != 0 && end <= Server.UnixMilliseconds(DateTime.UtcNow) ? (level + 1, 0) : (level, end);
        }

        /// <summary>The record's upgrades of one group (heroes' "upgrades", or an item class), kept in the record.</summary>
        private static JsonObject Group(JsonObject record, string group)
        {
            if (!record.TryGetValue(group, out object upgrades))
            {
                record[group] = upgrades = new JsonObject();
            }

            return (JsonObject)upgrades;
        }

        /// <summary>The title's upgrade table of that name ("costsChips", "costsScrap", "durations", "costsImmediateMoney"), by level: the item's own, else its group's common one.</summary>
        private static List<int> Table(string group, string id, string name)
        {
            var tables = (JsonObject)Server.Title<JsonObject>("upgradableItems")[group];
            var table = (JsonObject)(tables.TryGetValue(id, out object own) ? own : tables["common"]);
            return ((JsonArray)table[name]).Select(Convert.ToInt32).ToList();
        }

        /// <summary>The money price of that many details, by the title's "skipEntitiesData" soft-to-hard intervals (the last one past them).</summary>
        private static int HardPrice(int soft)
        {
            JsonArray intervals = (JsonArray)Server.Title<JsonObject>("skipEntitiesData")["softToHardCosts"];
            var interval = intervals.Cast<JsonObject>().FirstOrDefault(i => Convert.ToInt32(i["minSoft"]) <= soft && Convert.ToInt32(i["maxSoft"]) >= soft) ?? (JsonObject)intervals.Last();
            return (int)Math.Ceiling((soft - Convert.ToInt32(interval["minSoft"])) / Convert.ToSingle(interval["denominator"])) + Convert.ToInt32(interval["minHard"]);
        }

        /// <summary>The hero's chips not set into its characteristics (a running upgrade has paid for its level).</summary>
        private static int FreeChips(PlayFabBackEnd.Player player, JsonObject upgrades, string character)
        {
            List<int> costs = Table("upgrades", "common", "costsChips");
            int set = upgrades.Keys.Where(k => k.EndsWith("_" + character))
                .Select(k => Current(upgrades, k))
                .Sum(c => costs.Take(Math.Min((c.end != 0 ? c.level + 1 : c.level) + 1, costs.Count)).Sum());
            return (player.Inventory.FirstOrDefault(i => i.ItemId == "Chip-" + character)?.RemainingUses ?? 0) - set;
        }

        /// <summary>
        /// Starts the next level of the hero's characteristic for its chips, to end after the level's duration, or at once for
        /// the level's immediate money price.
        /// </summary>
        private static object Start(PlayFabBackEnd.CloudScriptCall call, string characteristic, bool immediately)
        {
            PlayFabBackEnd.Player player = Server.Caller(call);
            string character = Server.Arg(call, "selectedCharacter");
            string id = characteristic + "_" + character;
            JsonObject record = Server.ReadOnly(player, Record);
            JsonObject upgrades = Group(record, "upgrades");
            (int level, long end) = Current(upgrades, id);
            int next = level + 1;
            if (end != 0 || next >= Table("upgrades", "common", "costsChips").Count || FreeChips(player, upgrades, character) < Table("upgrades", "common", "costsChips")[next] ||
                (immediately && !Server.Pay(player, "MO", Table("upgrades", "common", "costsImmediateMoney")[next])))
            {
                return new JsonObject { { "status", "ERROR" }, { "messageValue", "ErrorOnUpgrade" } };
            }

            upgrades[id] = immediately
                ? new JsonObject { { "Level", next }, { "Time", "" } }
                : new JsonObject { { "Level", level }, { "Time", Server.UnixMilliseconds(DateTime.UtcNow.AddSeconds(Table("upgrades", "common", "durations")[next])).ToString() } };
            Server.WriteReadOnly(player, Record, record);
            return new JsonObject { { "status", "OK" }, { "messageValue", "" } };
        }

        /// <summary>The title's chips version: "upgradableItems".upgrades.version.</summary>
        internal static int ChipsVersion()
        {
            JsonObject upgradable = Server.Title<JsonObject>("upgradableItems");
            return upgradable != null && upgradable.TryGetValue("upgrades", out object upgrades) && upgrades is JsonObject json &&
                   json.TryGetValue("version", out object version)
                ? System.Convert.ToInt32(version)
                : 0;
        }
    }
}
