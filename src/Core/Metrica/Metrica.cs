/*
 * Records analytics events in memory and writes each one to the analytics log as its name followed
 * by its parameters in JSON. The many typed Report methods each pass alternating names and values
 * to Report, which builds a dictionary and hands it to ReportEvent, which copies it and appends it
 * to ReportedEvents. The player's profile is kept apart in ProfileValues: UpdateProfileValues
 * fills it from the back end's cached user info plus a local battle counter, and GetPlayerSegments
 * adds the segment names when the back end answers. ReportEventBattleFinish raises that counter
 * and DropBattleCount clears it, so the battles value stays right between reads of the match
 * statistic.
 */
using System;
using System.Collections.Generic;
using Network.Purchases.PurchaseManagers;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using SolleTia.BackEnd;
using EventName = Core.GlobalConstants.Metrica.EventName;

namespace Core.Metrica
{
    /// <summary>
    /// The game's analytics: each Report method makes one named event with its parameters (names
    /// from GlobalConstants.Metrica.EventName) and keeps it in ReportedEvents, in order; the
    /// profile values describe the player. Nothing is sent anywhere from here.
    /// </summary>
    public static class Metrica
    {
        /// <summary>
        /// Its name, as ToString gives it, is the first part of every currency event's category
        /// path.
        /// </summary>
        public enum CurrencyCategory
        {
            SHOP,
            BATTLE,
            SKIP,
            FREEBIE,
            UPGRADE,
            CALIBRATE,
            WORKSHOPCRAFTSTART,
            WORKSHOPSKIP,
            OTHER
        }

        /// <summary>
        /// One recorded event; its Parameters dictionary is built for it alone by ReportEvent.
        /// </summary>
        public class ReportedEvent
        {
            public string Name;
            public Dictionary<string, object> Parameters;
        }

        /// <summary>
        /// Only ReportEvent appends to it, so entries stay in the order they were reported.
        /// </summary>
        public static readonly List<ReportedEvent> ReportedEvents = new List<ReportedEvent>();

        /// <summary>
        /// Keys are overwritten, not added twice; "segments" is only present once GetPlayerSegments
        /// has had an answer.
        /// </summary>
        public static readonly Dictionary<string, object> ProfileValues = new Dictionary<string, object>();

        /// <summary>The social networks linked to the account ("google", "fb").</summary>
        public static readonly List<string> LinkedAccount = new List<string>();

        /// <summary>
        /// Copied as it stands into the profile by UpdateProfileValues, so it is null there until
        /// something sets it.
        /// </summary>
        public static string CreatedAccount;

        /// <summary>
        /// Battles finished since the back end's match count was last read; that count already
        /// holds the earlier ones.
        /// </summary>
        private static int battlesSinceMatchCount;

        /// <summary>
        /// Takes either a name-to-value dictionary or any object whose public properties become the
        /// parameters. For example, new { step = "intro" } records step = "intro", and null records
        /// no parameters.
        /// </summary>
        public static void ReportEvent(string eventName, object parameters = null)
        {
            var values = new Dictionary<string, object>();
            // The pairs are copied, so the caller changing its dictionary later does not alter the
            // stored event.
            if (parameters is Dictionary<string, object> dictionary)
            {
                foreach (var pair in dictionary)
                    values[pair.Key] = pair.Value;
            }
            else if (parameters != null)
            {
                // Reflection reads each public property's current value at the moment of
                // reporting.
                foreach (var property in parameters.GetType().GetProperties())
                    values[property.Name] = property.GetValue(parameters);
            }

            ReportedEvents.Add(new ReportedEvent { Name = eventName, Parameters = values });
            Debug.LogAnalytics(eventName + " " + JsonWrapper.SerializeObject(values));
        }

        /// <summary>
        /// Pairs are read two at a time, so a trailing name without a value is dropped: ("step",
        /// "intro", "x") records only step = "intro". A repeated name keeps its last value. A name
        /// that is not a string fails the cast, and a null name is rejected by the dictionary.
        /// </summary>
        private static void Report(string eventName, params object[] namesAndValues)
        {
            var values = new Dictionary<string, object>();
            for (var i = 0; i + 1 < namesAndValues.Length; i += 2)
                values[(string)namesAndValues[i]] = namesAndValues[i + 1];
            ReportEvent(eventName, values);
        }

        /// <summary>The category and its sub-categories as one path, e.g. "SKIP/Unlock/Tower".</summary>
        private static string CategoryPath(CurrencyCategory category, string[] subCategories)
        {
            // The category always comes first, so a null or empty sub-category list gives just its
            // name, such as "SHOP".
            var parts = new List<string> { category.ToString() };
            if (subCategories != null)
            {
                foreach (var subCategory in subCategories)
                {
                    // Null and empty sub-categories are skipped so the path never holds two
                    // separators in a row.
                    if (!string.IsNullOrEmpty(subCategory))
                        parts.Add(subCategory);
                }
            }
            return string.Join(GlobalConstants.Metrica.CATEGORY_SEPARATOR, parts);
        }

        #region Currency

        /// <summary>
        /// The amount is stored exactly as given; the currency code is not part of this event.
        /// </summary>
        public static void ReportEventHardCurrency(int amount, string itemId, CurrencyCategory category, params string[] subCategories)
        {
            Report(EventName.HARD_CURRENCY, "amount", amount, "item", itemId, "category", CategoryPath(category, subCategories));
        }

        public static void ReportEventSoftCurrency(int amount, string itemId, CurrencyCategory category, params string[] subCategories)
        {
            Report(EventName.SOFT_CURRENCY, "amount", amount, "item", itemId, "category", CategoryPath(category, subCategories));
        }

        /// <summary>
        /// Reports the amount as a hard or soft currency event by its code; other currencies are
        /// not counted.
        /// </summary>
        public static void ReportEventCurrency(string currency, int amount, string itemId, CurrencyCategory category, params string[] subCategories)
        {
            // A null code returns before the hard and soft checks are called on it; a code that is
            // neither produces no event at all.
            if (currency == null)
                return;
            if (currency.IsHardCurrency())
                ReportEventHardCurrency(amount, itemId, category, subCategories);
            else if (currency.IsSoftCurrency())
                ReportEventSoftCurrency(amount, itemId, category, subCategories);
        }

        /// <summary>The currencies that the catalogue item's bundle gives, as gains.</summary>
        public static void ReportEventCurrencyFrom(CatalogItem catalogItem, string itemId, CurrencyCategory category, params string[] subCategories)
        {
            // A missing item, bundle or currency table reports nothing rather than throwing.
            var currencies = catalogItem?.Bundle?.BundledVirtualCurrencies;
            if (currencies == null)
                return;
            foreach (var currency in currencies)
                ReportEventCurrency(currency.Key, (int)currency.Value, itemId, category, subCategories);
        }

        public static void ReportEventPurchase(CatalogItem item, UnityEngine.Purchasing.Product product)
        {
            // Stays 0 when there is no "RM" price, because TryGetValue sets its out value to the
            // default on a miss.
            uint cents = 0;
            if (item?.VirtualCurrencyPrices != null)
                item.VirtualCurrencyPrices.TryGetValue("RM", out cents);
            // The "RM" value is divided by 100 as a float, so 199 gives 1.99. A null product
            // leaves localizedPrice null.
            Report(EventName.TRANSACTION, "item", item?.ItemId, "itemClass", item?.ItemClass, "price", cents / 100f,
                "localizedPrice", product?.metadata.localizedPriceString);
        }

        #endregion

        #region Menus and tutorial

        public static void ReportEventTutorial(string step)
        {
            Report(EventName.TUTORIAL, "step", step);
        }

        public static void ReportEventShopEnter(string source)
        {
            Report(EventName.SHOP_ENTER, "source", source);
        }

        public static void ReportEventButtonClickBattle()
        {
            Report(EventName.BUTTON_CLICK_BATTLE);
        }

        public static void ReportEventOffer(string id, int price, string type, string subtype, string[] items,
            int serverTimeSeconds, int remainingTimeSeconds, string status)
        {
            // Items are joined with "/", so ["a", "b"] gives "a/b" and null gives an empty string.
            Report(EventName.OFFER, "id", id, "price", price, "type", type, "subtype", subtype,
                "items", items == null ? "" : string.Join("/", items), "serverTimeSeconds", serverTimeSeconds,
                "remainingTimeSeconds", remainingTimeSeconds, "status", status);
        }

        public static void ReportEventLevelUp(int level)
        {
            Report(EventName.LEVEL_UP, "level", level);
        }

        public static void ReportEventUpgradeHero(string hero, string characteristic, int level, int chips)
        {
            Report(EventName.UPGRADE_HERO, "hero", hero, "characteristic", characteristic, "level", level, "chips", chips);
        }

        public static void ReportEventUpgradeEquip(string itemClass, string itemId, int level, int cost)
        {
            Report(EventName.UPGRADE_EQUIP, "itemClass", itemClass, "item", itemId, "level", level, "cost", cost);
        }

        public static void ReportChangeName()
        {
            Report(EventName.CHANGE_NAME);
        }

        public static void ReportEventPlayGamesConnect()
        {
            Report(EventName.PLAY_GAMES);
        }

        public static void ReportSocialConnect(string network, string action)
        {
            Report(EventName.SOCIAL_CONNECT, "network", network, "action", action);
        }

        #endregion

        #region Workshop

        public static void ReportEventWorkshopLevelUp(int level)
        {
            Report(EventName.WORKSHOP_LEVEL_UP, "level", level);
        }

        public static void ReportEventWorkshopCraftStart(int workshopLevel, int slot, string itemId, string category, string currency, int price)
        {
            Report(EventName.WORKSHOP_CRAFT_START, "workshopLevel", workshopLevel, "slot", slot, "item", itemId,
                "category", category, "currency", currency, "price", price);
        }

        public static void ReportEventWorkshopSkip(int workshopLevel, string itemId, string currency, int skippedSeconds, int remainingSeconds)
        {
            Report(EventName.WORKSHOP_SKIP, "workshopLevel", workshopLevel, "item", itemId, "currency", currency,
                "skippedSeconds", skippedSeconds, "remainingSeconds", remainingSeconds);
        }

        public static void ReportEventWorkshopCraftFinish(int workshopLevel, int slot, string itemId, string category, int productionSeconds, int secondsSinceStart)
        {
            Report(EventName.WORKSHOP_CRAFT_FINISH, "workshopLevel", workshopLevel, "slot", slot, "item", itemId,
                "category", category, "productionSeconds", productionSeconds, "secondsSinceStart", secondsSinceStart);
        }

        #endregion

        #region Battle

        public static void ReportEventHeroSpawn(string hero, string abilities, string abilitiesLevel, string weapons,
            int firstAidKit, string consumables, string consumablesLevel, string lobbyId, int damage, int incomingDamage,
            string hardRespawn, string support, string supportCount, string heroStats, string usedWeaponsLevel,
            int coins, int spawnCount)
        {
            Report(EventName.HERO_SPAWN, "hero", hero, "abilities", abilities, "abilitiesLevel", abilitiesLevel,
                "weapons", weapons, "firstAidKit", firstAidKit, "consumables", consumables,
                "consumablesLevel", consumablesLevel, "lobbyId", lobbyId, "damage", damage,
                "incomingDamage", incomingDamage, "hardRespawn", hardRespawn, "support", support,
                "supportCount", supportCount, "heroStats", heroStats, "usedWeaponsLevel", usedWeaponsLevel,
                "coins", coins, "spawnCount", spawnCount);
        }

        public static void ReportEventBattleFinish(string lobbyId, string battleResult, int battleDuration, string nameHeroes,
            int damage, int kills, int death, string gameMode, string finishReason, string endType, int placeInTeam,
            int xpReward, int softReward)
        {
            // Counted before the event is recorded, so the next UpdateProfileValues includes this
            // battle even before the back end's statistic catches up.
            battlesSinceMatchCount++;
            Report(EventName.BATTLE_FINISH, "lobbyId", lobbyId, "battleResult", battleResult,
                "battleDuration", battleDuration, "heroes", nameHeroes, "damage", damage, "kills", kills,
                "death", death, "gameMode", gameMode, "finishReason", finishReason, "endType", endType,
                "placeInTeam", placeInTeam, "xpReward", xpReward, "softReward", softReward);
        }

        public static void ReportEventBattlePerformance(int avgFps, int minFps, int medianFps, int avgPing, int maxPing,
            string lobbyId, string graphicSettings)
        {
            Report(EventName.BATTLE_PERFORMANCE, "avgFps", avgFps, "minFps", minFps, "medianFps", medianFps,
                "avgPing", avgPing, "maxPing", maxPing, "lobbyId", lobbyId, "graphicSettings", graphicSettings);
        }

        /// <summary>Called when the back end's match count is read: it counts every battle so far.</summary>
        public static void DropBattleCount()
        {
            // After this, the battles value comes from the statistic alone until the next finished
            // battle.
            battlesSinceMatchCount = 0;
        }

        #endregion

        #region Profile

        /// <summary>The player's level, balances, battles, account age and linked networks.</summary>
        public static void UpdateProfileValues()
        {
            ProfileValues["playFabId"] = PlayFabCtrl.PlayFabId;
            // Reports one more than currentLevel, so a currentLevel of 0 is stored as 1.
            ProfileValues["level"] = PlayFabUserInfoCtrl.currentLevel + 1;
            ProfileValues["hardCurrency"] = PlayFabUserInfoCtrl.GetCurrency("MO");
            ProfileValues["softCurrency"] = PlayFabUserInfoCtrl.GetCurrency("GD");
            // For example, a match statistic of 10 with 2 battles finished since it was read gives
            // 12; once DropBattleCount runs and the statistic reads 12, it stays 12.
            ProfileValues["battles"] = PlayFabUserInfoCtrl.GetStatistic(PlayFabUserInfoCtrl.STAT_CODE_MATCH_COUNT) + battlesSinceMatchCount;
            ProfileValues["created"] = CreatedAccount;
            // Joined with commas; with no linked networks this is an empty string.
            ProfileValues["linkedAccounts"] = string.Join(",", LinkedAccount);
        }

        /// <summary>Asks the back end for the player's segments and keeps their names in the profile.</summary>
        public static void GetPlayerSegments()
        {
            // The result arrives later in the callback, so ProfileValues has no new segments on
            // return. On error the handler runs instead and any earlier "segments" value stays.
            PlayFabClientAPI.GetPlayerSegments(new GetPlayerSegmentsRequest(), result =>
            {
                var names = new List<string>();
                foreach (var segment in result.Segments)
                    names.Add(segment.Name);
                // Replaces the whole list; a player in no segments gets an empty string.
                ProfileValues["segments"] = string.Join(",", names);
            }, PlayFabErrorCtrl.onError);
        }

        #endregion
    }
}
