// Stand-in for PlayFab's service (the back end behind the client SDK); the stand-in's own API, not the SDK's: the state that PlayFabClientAPI answers from.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using PlayFab.Json;

namespace PlayFab
{
    /// <summary>
    /// The stand-in's own, not the SDK's: the in-memory back end that every PlayFabClientAPI call reads and
    /// changes. The start or a test seeds it; Reset() empties it.
    /// </summary>
    public static class PlayFabBackEnd
    {
        public enum LoginKind
        {
            AndroidDevice,
            IOSDevice,
            CustomId,
            Google,
            GameCenter
        }

        public sealed class Player
        {
            public string PlayFabId;
            public DateTime Created;
            public string Username;
            public string Email;
            public string Password;
            public string DisplayName;
            public bool Banned;
            /// <summary>The ids that sign this player in, by provider (a Google account is known by its server auth code).</summary>
            public readonly Dictionary<LoginKind, string> Logins = new Dictionary<LoginKind, string>();
            public readonly Dictionary<string, string> Data = new Dictionary<string, string>();
            /// <summary>Keys of <see cref="Data"/> that other players may read.</summary>
            public readonly HashSet<string> PublicData = new HashSet<string>();
            public readonly Dictionary<string, string> ReadOnlyData = new Dictionary<string, string>();
            public readonly Dictionary<string, int> Currency = new Dictionary<string, int>();
            public readonly Dictionary<string, int> Statistics = new Dictionary<string, int>();
            public readonly List<ItemInstance> Inventory = new List<ItemInstance>();
            /// <summary>PlayFabIds of this player's friends.</summary>
            public readonly List<string> Friends = new List<string>();
            /// <summary>The tags this player has put on each friend, by the friend's PlayFabId.</summary>
            public readonly Dictionary<string, List<string>> FriendTags = new Dictionary<string, List<string>>();
            public readonly List<LocationModel> Locations = new List<LocationModel>();
            /// <summary>Names of the player segments this player is in.</summary>
            public readonly List<string> Segments = new List<string>();
        }

        /// <summary>What a cloud script function gets: the caller and the request's arguments, parsed as the server would.</summary>
        public sealed class CloudScriptCall
        {
            public string PlayFabId;
            /// <summary>FunctionParameter as JSON: a JsonObject, JsonArray, string, number, bool or null.</summary>
            public object Args;
            public readonly List<LogStatement> Logs = new List<LogStatement>();

            public void Log(string message, object data = null, string level = "Info")
            {
                Logs.Add(new LogStatement { Level = level, Message = message, Data = data });
            }
        }

        /// <summary>A running game that Matchmake can place the player in.</summary>
        public sealed class GameLobby
        {
            public string LobbyId;
            public string GameMode;
            public string BuildVersion;
            public Region? Region;
            public readonly Dictionary<string, string> Tags = new Dictionary<string, string>();
            public string ServerIPV4Address;
            public int? ServerPort;
        }

        internal sealed class Failure : Exception
        {
            public readonly PlayFabError Error;

            public Failure(PlayFabError error) : base(error.ErrorMessage)
            {
                Error = error;
            }
        }

        public static readonly Dictionary<string, Player> Players = new Dictionary<string, Player>();
        public static readonly Dictionary<string, string> TitleData = new Dictionary<string, string>();
        /// <summary>The title's virtual currencies, by code, with the balance that a new player starts with.</summary>
        public static readonly Dictionary<string, int> StartingCurrency = new Dictionary<string, int>();
        /// <summary>The read-only records that the server writes for a new player (its first quests).</summary>
        public static readonly Dictionary<string, string> StartingReadOnlyData = new Dictionary<string, string>();
        /// <summary>Oldest first.</summary>
        public static readonly List<TitleNewsItem> News = new List<TitleNewsItem>();
        /// <summary>Catalog items by catalog version.</summary>
        public static readonly Dictionary<string, List<CatalogItem>> Catalogs = new Dictionary<string, List<CatalogItem>>();
        /// <summary>What unlocking a container grants, by the container's item id.</summary>
        public static readonly Dictionary<string, CatalogItemBundleInfo> Containers = new Dictionary<string, CatalogItemBundleInfo>();
        /// <summary>Item id that each coupon code grants; a code is good once.</summary>
        public static readonly Dictionary<string, string> Coupons = new Dictionary<string, string>();
        public static readonly HashSet<string> RedeemedCoupons = new HashSet<string>();
        public static readonly Dictionary<string, Dictionary<string, string>> SharedGroups = new Dictionary<string, Dictionary<string, string>>();
        /// <summary>Cloud script functions by name; what a function returns is the call's FunctionResult, what it throws its Error.</summary>
        public static readonly Dictionary<string, Func<CloudScriptCall, object>> CloudScripts = new Dictionary<string, Func<CloudScriptCall, object>>();
        public static readonly List<GameLobby> Lobbies = new List<GameLobby>();
        /// <summary>The Photon tokens given out, with the PlayFabId of the player each was given to.</summary>
        public static readonly Dictionary<string, string> PhotonTokens = new Dictionary<string, string>();
        /// <summary>Addresses that a recovery e-mail was sent to.</summary>
        public static readonly List<string> RecoveryEmailsSent = new List<string>();
        /// <summary>The item id that a store receipt pays for. Null (the default) or a null answer: the receipt is not paid.</summary>
        public static Func<string, string> ReceiptItem;

        public static Player LoggedIn { get; internal set; }
        public static string SessionTicket { get; internal set; }

        private static ulong lastId;

        public static void Reset()
        {
            Players.Clear();
            TitleData.Clear();
            StartingCurrency.Clear();
            StartingReadOnlyData.Clear();
            News.Clear();
            Catalogs.Clear();
            Containers.Clear();
            Coupons.Clear();
            RedeemedCoupons.Clear();
            SharedGroups.Clear();
            CloudScripts.Clear();
            Lobbies.Clear();
            PhotonTokens.Clear();
            RecoveryEmailsSent.Clear();
            ReceiptItem = null;
            LoggedIn = null;
            SessionTicket = null;
            lastId = 0;
        }

        public static Player CreatePlayer()
        {
            var player = new Player { PlayFabId = NewId(), Created = DateTime.UtcNow };
            foreach (KeyValuePair<string, int> currency in StartingCurrency)
            {
                player.Currency[currency.Key] = currency.Value;
            }
            foreach (KeyValuePair<string, string> record in StartingReadOnlyData)
            {
                player.ReadOnlyData[record.Key] = record.Value;
            }
            Players.Add(player.PlayFabId, player);
            return player;
        }

        /// <summary>A Photon token for the player, as GetPhotonAuthenticationToken gives it.</summary>
        public static string PhotonToken(Player player)
        {
            string token = Guid.NewGuid().ToString("N");
            PhotonTokens[token] = player.PlayFabId;
            return token;
        }

        public static Player FindPlayer(string playFabId)
        {
            return playFabId != null && Players.TryGetValue(playFabId, out Player player) ? player : null;
        }

        /// <summary>Looks in the given catalog, or in every catalog when the version is null.</summary>
        public static CatalogItem FindCatalogItem(string catalogVersion, string itemId)
        {
            foreach (KeyValuePair<string, List<CatalogItem>> catalog in Catalogs)
            {
                if (catalogVersion == null || catalog.Key == catalogVersion)
                {
                    CatalogItem item = catalog.Value.Find(i => i.ItemId == itemId);
                    if (item != null)
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Puts an item (and a bundle's contents) into the player's inventory, as a purchase does, and answers the
        /// instances granted. A stackable item adds its uses (the catalog's, unless <paramref name="count"/> says how
        /// many) to the instance the player holds.
        /// </summary>
        public static List<ItemInstance> Grant(Player player, string catalogVersion, CatalogItem item, int? count = null)
        {
            catalogVersion = catalogVersion ?? item.CatalogVersion ?? Catalogs.FirstOrDefault(c => c.Value.Contains(item)).Key;
            int? uses = count ?? (int?)item.Consumable?.UsageCount;
            ItemInstance instance = item.IsStackable
                ? player.Inventory.Find(i => i.ItemId == item.ItemId && i.CatalogVersion == catalogVersion)
                : null;
            if (instance != null)
            {
                instance.RemainingUses += uses;
                instance.UsesIncrementedBy = uses;
            }
            else
            {
                DateTime now = DateTime.UtcNow;
                instance = new ItemInstance
                {
                    ItemId = item.ItemId,
                    ItemInstanceId = NewId(),
                    ItemClass = item.ItemClass,
                    CatalogVersion = catalogVersion,
                    PurchaseDate = now,
                    Expiration = item.Consumable?.UsagePeriod is uint seconds ? now.AddSeconds(seconds) : (DateTime?)null,
                    RemainingUses = uses,
                    UsesIncrementedBy = uses,
                    BundleContents = item.Bundle?.BundledItems != null ? new List<string>(item.Bundle.BundledItems) : null
                };
                player.Inventory.Add(instance);
            }
            var granted = new List<ItemInstance> { instance };
            if (item.Bundle != null)
            {
                granted.AddRange(GrantContents(player, catalogVersion, item.Bundle));
            }
            return granted;
        }

        /// <summary>Grants the items and adds the currencies that a bundle or container holds.</summary>
        internal static List<ItemInstance> GrantContents(Player player, string catalogVersion, CatalogItemBundleInfo contents)
        {
            var granted = new List<ItemInstance>();
            foreach (string itemId in contents.BundledItems ?? new List<string>())
            {
                CatalogItem item = FindCatalogItem(catalogVersion, itemId)
                    ?? throw Fail(PlayFabErrorCode.ItemNotFound, $"Item {itemId} is not in catalog {catalogVersion}");
                granted.AddRange(Grant(player, catalogVersion, item));
            }
            foreach (KeyValuePair<string, uint> currency in contents.BundledVirtualCurrencies ?? new Dictionary<string, uint>())
            {
                player.Currency.TryGetValue(currency.Key, out int balance);
                player.Currency[currency.Key] = balance + (int)currency.Value;
            }
            return granted;
        }

        internal static string NewId()
        {
            return (++lastId).ToString("X16");
        }

        internal static Failure Fail(PlayFabErrorCode code, string message, string field = null)
        {
            var error = new PlayFabError { Error = code, ErrorMessage = message };
            if (field != null)
            {
                error.ErrorDetails = new Dictionary<string, List<string>> { { field, new List<string> { message } } };
            }
            return new Failure(error);
        }

        /// <summary>A copy of a value as the other side of the wire reads it: fresh objects, and any object-typed value as a JsonObject tree.</summary>
        internal static T OverTheWire<T>(T value)
        {
            return JsonWrapper.DeserializeObject<T>(JsonWrapper.SerializeObject(value));
        }
    }
}
