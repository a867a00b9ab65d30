/*
 * Loads upgrade tables (durations, scrap costs, immediate-upgrade money costs and levels) from the
 * "upgradableItems" title-data JSON into four static per-category dictionaries, and answers cost
 * and duration queries for a single item id. UpdateUpgradeSystem clears the tables, stores each
 * category's "common" entry first, then builds per-item entries whose missing fields fall back to
 * that common entry. Queries find the item's category through UnlockableItemsManager and pick the
 * item's own entry or the category's common one. They index its lists by the player's current
 * level from PlayFabUpgradeCharacteristicsCtrl plus an offset, clamped to the list bounds. The
 * tables are shared static state, so queries depend on UpdateUpgradeSystem having run.
 */
using System.Collections.Generic;
using SolleTia.BackEnd;
using SolleTia.CharacterUpgrades;
using PlayFab.Json;
using UnityEngine;
using Core.ClientMigration.Math;

namespace UI.UGUI
{
    public class UpgradeItems {
        /// <summary>
        /// Keys read from the title-data JSON; "common" is both the JSON key of the shared entry
        /// and the dictionary key it is stored under in each category table.
        /// </summary>
        private const string UPGRADE_COMMON = "common";
        private const string UPGRADE_DURATIONS = "durations";
        private const string UPGRADE_COSTS_SCRAP = "costsScrap";
        private const string UPGRADE_COSTS_MONEY = "costsMoney";
        private const string UPGRADE_COSTS_FOR_IMMEDIATE_MONEY = "costsImmediateMoney";
        private const string UPGRADE_LEVEL = "levels";
        private const string UPGRADE_NAME = "name";
        /// <summary>
        /// Common entries keyed by category name ("abilities", "towers", "reinforcements", "guns"),
        /// used as the fallback source when a per-item entry omits a field.
        /// </summary>
        private static Dictionary<string, UpgradeItemsInfo> commonUpgradeItems;
        /// <summary>
        /// Per-category tables keyed by item id plus a "common" key; they are created lazily in
        /// SetUpgradeItemsCommonByPlayFab and only emptied, never replaced, by Clear.
        /// </summary>
        public static Dictionary<string, UpgradeItemsInfo> AbilityUpgradeItems;
        public static Dictionary<string, UpgradeItemsInfo> TowerUpgradeItems;
        public static Dictionary<string, UpgradeItemsInfo> GunUpgradeItems;
        public static Dictionary<string, UpgradeItemsInfo> ReinforcementUpgradeItems;

        /// <summary>
        /// The indexer throws KeyNotFoundException if the category's title data had no "common"
        /// entry, and the access fails if the table was never created.
        /// </summary>
        public static UpgradeItemsInfo CommonTowerUpgrade     => TowerUpgradeItems[UPGRADE_COMMON];
        public static UpgradeItemsInfo CommonAbilityUpgrade   => AbilityUpgradeItems[UPGRADE_COMMON];
        public static UpgradeItemsInfo CommonReinforcementUpgrade   => ReinforcementUpgradeItems[UPGRADE_COMMON];
        public static UpgradeItemsInfo CommonGunUpgrade   => GunUpgradeItems[UPGRADE_COMMON];

        /// <summary>
        /// Scrap cost of the next level: the index is current level + 1, clamped to the last entry,
        /// so past the end the final cost is repeated. Example: at level 2 with four costs it reads
        /// index 3; with three costs it clamps to index 2. Returns 0 without logging when no info
        /// can be resolved.
        /// </summary>
        public static int GetDetailsUpgradeCost(string itemId)
        {
            var item = GetItemInfo(itemId);
            if (item == null)
            {
                return 0;
            }
            var value = PlayFabUpgradeCharacteristicsCtrl.GetUpgradeItem(itemId);
            // The list must be non-empty; with zero entries the clamp range is 0..-1, the index
            // becomes -1 and the access throws.
            return item.Value.CostScrap[Mathf.Clamp(value.GetCurrentLevel() + 1, 0, item.Value.CostScrap.Count - 1)];
        }
        
        /// <summary>
        /// The money cost is not read from a table: the next level's duration, at the same clamped
        /// index as the scrap cost, is passed to SkipsEntitiesMathHelper.CalculateCost and its
        /// result is returned.
        /// </summary>
        public static int GetMoneyUpgradeCost(string itemId)
        {
            var item = GetItemInfo(itemId);
            if (item == null)
            {
                Debug.LogError($"Not find UpgradeItemsInfo for item with id = {itemId}");
                return 0;
            }
            var value = PlayFabUpgradeCharacteristicsCtrl.GetUpgradeItem(itemId);
            return SkipsEntitiesMathHelper.CalculateCost(item.Value.Durations[Mathf.Clamp(value.GetCurrentLevel() + 1, 0, item.Value.Durations.Count - 1)]);
        }
        
        /// <summary>
        /// Reads the immediate-upgrade money list at the same clamped index, current level + 1,
        /// that the scrap cost uses.
        /// </summary>
        public static int GetMoneyForImmediateUpgradeCost(string itemId)
        {
            var item = GetItemInfo(itemId);
            if (item == null)
            {
                Debug.LogError($"Not find UpgradeItemsInfo for item with id = {itemId}");
                return 0;
            }
            var value = PlayFabUpgradeCharacteristicsCtrl.GetUpgradeItem(itemId);
            return item.Value.CostMoneyForImmediateUpgrade[Mathf.Clamp(value.GetCurrentLevel() + 1, 0, item.Value.CostMoneyForImmediateUpgrade.Count - 1)];
        }
        
        /// <summary>
        /// Reads Durations at index current level + 1, the same index the cost getters use;
        /// GetUpgradeDurationForNextLevel reads one step further. Example: at level 0 the two
        /// methods read Durations[1] and Durations[2].
        /// </summary>
        public static int GetUpgradeDurationForCurrentLevel(string itemId)
        {
            CharacteristicsValue item = PlayFabUpgradeCharacteristicsCtrl.GetUpgradeItem(itemId);
            return GetDurationForLevel(itemId, item.GetCurrentLevel() + 1);
        }
        
        public static int GetUpgradeDurationForNextLevel(string itemId)
        {
            CharacteristicsValue item = PlayFabUpgradeCharacteristicsCtrl.GetUpgradeItem(itemId);
            return GetDurationForLevel(itemId, item.GetCurrentLevel() + 2);
        }
        
        /// <summary>
        /// Clamps the level into the Durations range, so levels past the end reuse the last
        /// duration and negative levels read the first.
        /// </summary>
        private static int GetDurationForLevel(string itemId, int level)
        {
            var item = GetItemInfo(itemId);
            if (item == null)
            {
                Debug.LogError($"Not find UpgradeItemsInfo for item with id = {itemId}");
                return 0;
            }
            return item.Value.Durations[Mathf.Clamp(level, 0, item.Value.Durations.Count - 1)];
        }

        /// <summary>
        /// Returns null when the item is unknown to UnlockableItemsManager or its type is none of
        /// the four upgradable categories; otherwise it returns the item's own entry if present,
        /// else the category's common entry.
        /// </summary>
        private static UpgradeItemsInfo? GetItemInfo(string itemId) {
            GameplayItemInfo gameplayItemInfo =
                UnlockableItemsManager.GameplayItems.GetGameplayItemInfo(itemId);
            if (gameplayItemInfo == null) {
                return null;
            }

            switch (gameplayItemInfo.itemType) {
                case GameplayItemType.Tower:
                    if (TowerUpgradeItems.ContainsKey(itemId)) {
                        return TowerUpgradeItems[itemId];
                    }
                    
                    return CommonTowerUpgrade;   
                case GameplayItemType.Reinforcement:
                    if (ReinforcementUpgradeItems.ContainsKey(itemId)) {
                        return ReinforcementUpgradeItems[itemId];
                    }
                    
                    return CommonReinforcementUpgrade;
                case GameplayItemType.Ability:
                    if (AbilityUpgradeItems.ContainsKey(itemId)) {
                        return AbilityUpgradeItems[itemId];
                    }
                    
                    return CommonAbilityUpgrade;
                case GameplayItemType.Weapon:
                    if (GunUpgradeItems.ContainsKey(itemId)) {
                        return GunUpgradeItems[itemId];
                    }
                    
                    return CommonGunUpgrade;
            }

            // Reached for any other GameplayItemType; the public getters treat null as no info and
            // return 0.
            return null;
        }

        /// <summary>
        /// Rebuilds all tables from the "upgradableItems" title-data value; if that value is null
        /// nothing is cleared and the previous tables stay in use.
        /// </summary>
        public static void UpdateUpgradeSystem()
        {
            JsonObject upgradableItemOptions = PlayFabTitleDataCtrl.GetTitleDataValue<JsonObject>("upgradableItems");

            if (upgradableItemOptions == null)
            {
                return;
            }
            
            // Clear empties rather than replaces the dictionaries, so a reload does not hit
            // duplicate-key exceptions on Add.
            Clear();
            
            // Common entries must load first: per-item entries copy missing fields from
            // commonUpgradeItems, and the category dictionaries are only created inside
            // SetUpgradeItemsCommonByPlayFab.
            SetUpgradeItemsCommonByPlayFab("abilities", upgradableItemOptions);
            SetUpgradeItemsCommonByPlayFab("towers", upgradableItemOptions);
            SetUpgradeItemsCommonByPlayFab("reinforcements", upgradableItemOptions);
            SetUpgradeItemsCommonByPlayFab("guns", upgradableItemOptions);
            
            SetUpgradeItemsByPlayFab("abilities", upgradableItemOptions);
            SetUpgradeItemsByPlayFab("towers", upgradableItemOptions);
            SetUpgradeItemsByPlayFab("reinforcements", upgradableItemOptions);
            SetUpgradeItemsByPlayFab("guns", upgradableItemOptions);
        }

        /// <summary>
        /// Builds one entry per item id under the category key, skipping the "common" and "name"
        /// keys and any value that is not a JSON object.
        /// </summary>
        private static void SetUpgradeItemsByPlayFab(string constant, JsonObject upgradableItemOptions)
        {
            if (!upgradableItemOptions.ContainsKey(constant))
                return;
            
            if (!(upgradableItemOptions[constant] is JsonObject upgradableItems)) return;
            foreach (var itemId in upgradableItems.Keys)
            {
                if (itemId == UPGRADE_COMMON || itemId == UPGRADE_NAME)
                    continue;
                if (!(upgradableItems[itemId] is JsonObject itemFields)) continue;
                // Each field comes from the item if present; otherwise the category's common list
                // is reused as is. If a field is missing and the category has no common entry, the
                // commonUpgradeItems lookup throws.
                var levels = JsonWrapper.DeserializeObject<Dictionary<string, object>>(itemFields.ToString());
                var itemInfo = new UpgradeItemsInfo()
                {
                    Durations = levels.ContainsKey(UPGRADE_DURATIONS) ? JsonWrapper.DeserializeObject<List<int>>(levels[UPGRADE_DURATIONS].ToString()) : commonUpgradeItems[constant].Durations,
                    CostScrap = levels.ContainsKey(UPGRADE_COSTS_SCRAP) ? JsonWrapper.DeserializeObject<List<int>>(levels[UPGRADE_COSTS_SCRAP].ToString()) : commonUpgradeItems[constant].CostScrap,
                    CostMoneyForImmediateUpgrade = levels.ContainsKey(UPGRADE_COSTS_FOR_IMMEDIATE_MONEY) ? JsonWrapper.DeserializeObject<List<int>>(levels[UPGRADE_COSTS_FOR_IMMEDIATE_MONEY].ToString()) : commonUpgradeItems[constant].CostMoneyForImmediateUpgrade,
                    Level = levels.ContainsKey(UPGRADE_LEVEL) ? JsonWrapper.DeserializeObject<List<int>>(levels[UPGRADE_LEVEL].ToString()) : commonUpgradeItems[constant].Level
                };
                
                // The category string picks the target table; Add throws if the id is already
                // present in it.
                if (constant == "abilities")
                    AbilityUpgradeItems.Add(itemId, itemInfo);
                if (constant == "towers")
                    TowerUpgradeItems.Add(itemId, itemInfo);
                if (constant == "reinforcements")
                    ReinforcementUpgradeItems.Add(itemId, itemInfo);
                if (constant == "guns")
                    GunUpgradeItems.Add(itemId, itemInfo);
            }
        }

        /// <summary>
        /// Stores the category's "common" entry both in commonUpgradeItems and, under "common", in
        /// the matching category table. All four fields (durations, costsScrap,
        /// costsImmediateMoney, levels) are required; a missing one makes the indexer throw
        /// KeyNotFoundException.
        /// </summary>
        private static void SetUpgradeItemsCommonByPlayFab(string constant, JsonObject upgradableItemOptions)
        {
            if (!upgradableItemOptions.ContainsKey(constant))
                return;

            if (!(upgradableItemOptions[constant] is JsonObject upgradableItems)) return;
            if (upgradableItems.ContainsKey(UPGRADE_COMMON))
            {
                if (upgradableItems[UPGRADE_COMMON] is JsonObject itemFields)
                {
                    var levels = JsonWrapper.DeserializeObject<Dictionary<string, object>>(itemFields.ToString());
                    var itemInfo = new UpgradeItemsInfo()
                    {
                        Durations = JsonWrapper.DeserializeObject<List<int>>(levels[UPGRADE_DURATIONS].ToString()),
                        CostScrap = JsonWrapper.DeserializeObject<List<int>>(levels[UPGRADE_COSTS_SCRAP].ToString()),
                        CostMoneyForImmediateUpgrade = JsonWrapper.DeserializeObject<List<int>>(levels[UPGRADE_COSTS_FOR_IMMEDIATE_MONEY].ToString()),
                        Level = JsonWrapper.DeserializeObject<List<int>>(levels[UPGRADE_LEVEL].ToString())
                    };
                    
                    // Every table is created on first use whatever category is loading, so once
                    // any one common entry is read all four tables exist, even for categories that
                    // have no common entry.
                    if (AbilityUpgradeItems == null)
                    {
                        AbilityUpgradeItems = new Dictionary<string, UpgradeItemsInfo>();
                    }
                    
                    if (commonUpgradeItems == null)
                    {
                        commonUpgradeItems = new Dictionary<string, UpgradeItemsInfo>();
                    }
                    commonUpgradeItems.Add(constant, itemInfo);
                    if (constant == "abilities")
                    {
                        AbilityUpgradeItems.Add(UPGRADE_COMMON, itemInfo);
                    }

                    if (TowerUpgradeItems == null)
                    {
                        TowerUpgradeItems = new Dictionary<string, UpgradeItemsInfo>();
                    }
                    if (constant == "towers")
                    {
                        TowerUpgradeItems.Add(UPGRADE_COMMON, itemInfo);
                    }

                    if (ReinforcementUpgradeItems == null)
                    {
                        ReinforcementUpgradeItems = new Dictionary<string, UpgradeItemsInfo>();
                    }
                    if (constant == "reinforcements")
                    {
                        ReinforcementUpgradeItems.Add(UPGRADE_COMMON, itemInfo);
                    }
                    
                    if (GunUpgradeItems == null)
                    {
                        GunUpgradeItems = new Dictionary<string, UpgradeItemsInfo>();
                    }
                    if (constant == "guns")
                    {
                        GunUpgradeItems.Add(UPGRADE_COMMON, itemInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Empties the tables in place; tables still null before the first load are skipped.
        /// </summary>
        private static void Clear()
        {
            commonUpgradeItems?.Clear();
            AbilityUpgradeItems?.Clear();
            TowerUpgradeItems?.Clear();
            ReinforcementUpgradeItems?.Clear();
            GunUpgradeItems?.Clear();
        }
    }
}
