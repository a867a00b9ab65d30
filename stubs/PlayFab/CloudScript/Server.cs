// Stand-in for the game's server code on PlayFab: what its functions share (the caller, the
// arguments, the player's read-only records, the title's data and catalogs, payments).
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using PlayFab.Json;

namespace PlayFab.CloudScript
{
    internal static class Server
    {
        /// <summary>The read-only record of the server's per-player flags and versions.</summary>
        internal const string Conditions = "ConditionsKingdom";

        internal const string DefaultCatalog = "5";

        internal static void Add(string name, Func<PlayFabBackEnd.CloudScriptCall, object> function)
        {
            PlayFabBackEnd.CloudScripts[name] = function;
        }

        internal static PlayFabBackEnd.Player Caller(PlayFabBackEnd.CloudScriptCall call)
        {
            return PlayFabBackEnd.FindPlayer(call.PlayFabId);
        }

        internal static JsonObject Args(PlayFabBackEnd.CloudScriptCall call)
        {
            return call.Args as JsonObject ?? new JsonObject();
        }

        internal static string Arg(PlayFabBackEnd.CloudScriptCall call, string name)
        {
            return Args(call).TryGetValue(name, out object value) ? value?.ToString() : null;
        }

        internal static JsonObject ReadOnly(PlayFabBackEnd.Player player, string key)
        {
            return player.ReadOnlyData.TryGetValue(key, out string value) && !string.IsNullOrEmpty(value)
                ? JsonWrapper.DeserializeObject<JsonObject>(value)
                : new JsonObject();
        }

        /// <summary>An OK answer that carries the player's read-only records of these keys, those that it has.</summary>
        internal static JsonObject OkWithRecords(PlayFabBackEnd.Player player, params string[] keys)
        {
            var result = new JsonObject { { "status", "OK" } };
            foreach (string key in keys)
            {
                if (player.ReadOnlyData.ContainsKey(key))
                {
                    result[key] = ReadOnly(player, key);
                }
            }

            return result;
        }

        internal static void WriteReadOnly(PlayFabBackEnd.Player player, string key, object value)
        {
            player.ReadOnlyData[key] = value as string ?? JsonWrapper.SerializeObject(value);
        }

        internal static void SetCondition(PlayFabBackEnd.Player player, string key, object value)
        {
            JsonObject conditions = ReadOnly(player, Conditions);
            conditions[key] = value;
            WriteReadOnly(player, Conditions, conditions);
        }

        internal static T Title<T>(string key) where T : class
        {
            return PlayFabBackEnd.TitleData.TryGetValue(key, out string value) ? JsonWrapper.DeserializeObject<T>(value) : null;
        }

        internal static IEnumerable<CatalogItem> Catalog(string version, params string[] classes)
        {
            return PlayFabBackEnd.Catalogs.TryGetValue(version, out List<CatalogItem> items)
                ? items.Where(i => classes.Length == 0 || classes.Contains(i.ItemClass))
                : Enumerable.Empty<CatalogItem>();
        }

        internal static JsonObject CustomData(CatalogItem item)
        {
            return string.IsNullOrEmpty(item?.CustomData) ? new JsonObject() : JsonWrapper.DeserializeObject<JsonObject>(item.CustomData);
        }

        /// <summary>The catalog item's "MaxCountLimit": how many parts make it whole (null without one).</summary>
        internal static int? PartsLimit(CatalogItem item)
        {
            return CustomData(item).TryGetValue("MaxCountLimit", out object limit) ? Convert.ToInt32(limit) : (int?)null;
        }

        internal static List<ItemInstance> Grant(PlayFabBackEnd.Player player, string catalogVersion, string itemId)
        {
            CatalogItem item = PlayFabBackEnd.FindCatalogItem(catalogVersion, itemId)
                ?? throw new InvalidOperationException($"Item {itemId} is not in catalog {catalogVersion}");
            return PlayFabBackEnd.Grant(player, catalogVersion, item);
        }

        internal static int Balance(PlayFabBackEnd.Player player, string currency)
        {
            return player.Currency.TryGetValue(currency, out int balance) ? balance : 0;
        }

        /// <summary>Takes the price from the player's balance; false, and nothing taken, when it is short.</summary>
        internal static bool Pay(PlayFabBackEnd.Player player, string currency, int price)
        {
            if (Balance(player, currency) < price)
            {
                return false;
            }

            player.Currency[currency] = Balance(player, currency) - price;
            return true;
        }

        /// <summary>The money price of skipping a wait of that many seconds, by the title's "skipEntitiesData" intervals (the last one past them).</summary>
        internal static int SkipCost(int seconds)
        {
            JsonArray intervals = (JsonArray)Title<JsonObject>("skipEntitiesData")["skipTimesCosts"];
            var interval = (JsonObject)(intervals.Cast<JsonObject>().FirstOrDefault(i => Convert.ToInt32(i["minTime"]) <= seconds && Convert.ToInt32(i["maxTime"]) >= seconds) ?? intervals.Last());
            return (int)Math.Ceiling((seconds - Convert.ToInt32(interval["minTime"])) / Convert.ToSingle(interval["denominator"])) + Convert.ToInt32(interval["minCost"]);
        }

        internal static long UnixMilliseconds(DateTime time)
        {
            return (long)(time - new DateTime(1970, 1, 1)).TotalMilliseconds;
        }
    }
}
