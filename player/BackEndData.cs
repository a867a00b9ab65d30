// The start's seeding of the back end's stand-in: the title's data as the real back end holds it,
// read from backend.json beside the start.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PlayFab;
using PlayFab.ClientModels;

namespace Player
{
    public static class BackEndData
    {
        /// <summary>What backend.json holds: the title's data, currencies, catalogs, containers, news, coupons, the read-only data that a new player starts with and the players already there.</summary>
        private sealed class Seed
        {
            public Dictionary<string, object> TitleData = new Dictionary<string, object>();
            public Dictionary<string, int> StartingCurrency = new Dictionary<string, int>();
            public Dictionary<string, List<CatalogItem>> Catalogs = new Dictionary<string, List<CatalogItem>>();
            public Dictionary<string, CatalogItemBundleInfo> Containers = new Dictionary<string, CatalogItemBundleInfo>();
            public List<TitleNewsItem> News = new List<TitleNewsItem>();
            public Dictionary<string, string> Coupons = new Dictionary<string, string>();
            public Dictionary<string, object> StartingReadOnlyData = new Dictionary<string, object>();
            public List<SeedPlayer> Players = new List<SeedPlayer>();
        }

        /// <summary>A player that the back end already holds: its name, read-only data (its level) and statistics.</summary>
        private sealed class SeedPlayer
        {
            public string DisplayName;
            public Dictionary<string, string> ReadOnlyData = new Dictionary<string, string>();
            public Dictionary<string, int> Statistics = new Dictionary<string, int>();
        }

        public static string DefaultPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "backend.json"); }
        }

        /// <summary>Empties the back end and fills it from the data file; the cloud-script functions are the server's own.</summary>
        public static void Load(string path)
        {
            PlayFabBackEnd.Reset();
            JObject data = JObject.Parse(File.ReadAllText(path));
            foreach (JToken customData in data.SelectTokens("Catalogs.*[*].CustomData").ToList())
            {
                // A catalog item's custom data is the JSON text that the catalog holds.
                customData.Replace(customData.ToString(Formatting.None));
            }

            var seed = data.ToObject<Seed>();
            foreach (KeyValuePair<string, object> pair in seed.TitleData)
            {
                // A value that is not a string is the JSON text that the title data holds.
                PlayFabBackEnd.TitleData[pair.Key] = pair.Value as string ?? JsonConvert.SerializeObject(pair.Value);
            }

            Copy(seed.StartingCurrency, PlayFabBackEnd.StartingCurrency);
            foreach (KeyValuePair<string, object> pair in seed.StartingReadOnlyData)
            {
                PlayFabBackEnd.StartingReadOnlyData[pair.Key] = JsonConvert.SerializeObject(pair.Value);
            }

            Copy(seed.Catalogs, PlayFabBackEnd.Catalogs);
            Copy(seed.Containers, PlayFabBackEnd.Containers);
            Copy(seed.Coupons, PlayFabBackEnd.Coupons);
            PlayFabBackEnd.News.AddRange(seed.News);
            foreach (SeedPlayer seeded in seed.Players)
            {
                PlayFabBackEnd.Player player = PlayFabBackEnd.CreatePlayer();
                player.DisplayName = seeded.DisplayName;
                Copy(seeded.ReadOnlyData, player.ReadOnlyData);
                Copy(seeded.Statistics, player.Statistics);
            }

            PlayFab.CloudScript.Functions.Register();
        }

        private static void Copy<TKey, TValue>(Dictionary<TKey, TValue> from, Dictionary<TKey, TValue> to)
        {
            foreach (KeyValuePair<TKey, TValue> pair in from)
            {
                to[pair.Key] = pair.Value;
            }
        }
    }
}
