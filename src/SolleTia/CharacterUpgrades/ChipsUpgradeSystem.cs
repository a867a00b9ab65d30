/*
 * Loads chip-based character upgrade settings from PlayFab title data into static properties and
 * answers lookups on them. UpdateChipsSystem reads the "chipsInfo" and "upgradableItems" entries
 * and hands the upgrade lists to ReadChipsCharacteristics. It then derives MaxUpgradeLevel, and
 * GetChipLevelCost and GetBuyingChipsDiscount read the stored values afterwards. All state is
 * static and shared by every caller, so UpdateChipsSystem has to run before the properties or
 * lookups are used.
 */
using System;
using System.Collections.Generic;
using Core.ClientMigration.Math;
using SolleTia.BackEnd;
using PlayFab.Json;
using UnityEngine;

namespace SolleTia.CharacterUpgrades
{
    public class ChipsUpgradeSystem
    {
        const string CHIPS_MAX = "chipsCharacterMaxCount";
        const string CHIPS_PREMIUM_ADDITIONAL = "premiumCharacterAdditionalChips";
        
        const string COMMON_UPGRADES_NAME = "common";
        const string COST_CHIPS_ATTRIBUTE = "costsChips";
        const string DURATIONS_ATTRIBUTE = "durations";
        const string COSTS_IMMEDIATE_MONEYS_ATTRIBUTE = "costsImmediateMoney";
        const string UPGRADES_KEY = "upgrades";

        const string CHIPS_COST_KEY = "chipCost";
        const string CHIPS_DISCOUNTS_KEY = "chipsDiscounts";
        const string CHARS_UNLOCK_INFO_KEY = "CharactersUnlockInfo";

        /// <summary>
        /// Replaced wholesale by the "ChipsLevelEx" list in UpdateChipsSystem; until then
        /// GetChipLevelCost clamps every level to this single entry.
        /// </summary>
        static List<int> chipsLevelsExperiences = new List<int>
        {
            999999//заглушка если данные с титла не считались
        };

        public static int MaxChipsForUpgrade { get; private set; }
        public static int ChipCost { get; private set; }
        public static List<int> ChipsCharacteristicsCosts { get; private set; }
        public static List<int> ChipsCharacteristicsDurations { get; private set; }
        public static List<int> ChipsCharacteristicsImmediatelySpeedUpCosts { get; private set; }
        public static List<int> ChipsLevelsExperiences { get { return chipsLevelsExperiences; } }
        public static int MaxUpgradeLevel { get; private set; }
        public static int PremiumCharacterAdditionalChips { get; private set; }
        public static ChipsDiscount[] ChipsDiscounts { get; private set; }
        public static CharactersUnlockInfo CharsUnlockInfo { get; private set; }

        public static void UpdateChipsSystem()
        {

            // Returns before touching any property when chipsInfo is missing, so earlier values,
            // or the defaults, stay in place.
            var chipsInfo = PlayFabTitleDataCtrl.GetTitleDataValue<JsonObject>("chipsInfo");if (chipsInfo == null) return;
            var upgradableItemsInfo = PlayFabTitleDataCtrl.GetTitleDataValue<JsonObject>("upgradableItems");
            
            MaxChipsForUpgrade = int.Parse(chipsInfo[CHIPS_MAX].ToString());
            ChipCost = int.Parse(chipsInfo[CHIPS_COST_KEY].ToString());
            ChipsDiscounts =
                PlayFabSimpleJson.DeserializeObject<ChipsDiscount[]>(chipsInfo[CHIPS_DISCOUNTS_KEY].ToString());
            CharsUnlockInfo =
                PlayFabSimpleJson.DeserializeObject<CharactersUnlockInfo>(chipsInfo[CHARS_UNLOCK_INFO_KEY].ToString());
            // Must run before the summing loop below, because that loop reads the
            // ChipsCharacteristicsCosts list this call fills.
            ReadChipsCharacteristics(PlayFabSimpleJson.DeserializeObject<JsonObject>(upgradableItemsInfo[UPGRADES_KEY].ToString()));
            PremiumCharacterAdditionalChips = int.Parse(chipsInfo[CHIPS_PREMIUM_ADDITIONAL].ToString());
            chipsLevelsExperiences = PlayFabTitleDataCtrl.GetTitleDataValue<List<int>>("ChipsLevelEx");
            // Sum of all per-level chip costs, e.g. costs [0, 2, 3] give 5.
            MaxUpgradeLevel = 0;
            foreach (var charCost in ChipsCharacteristicsCosts)
            {
                MaxUpgradeLevel += charCost;
            }
        }

        private static void ReadChipsCharacteristics(JsonObject upgradableItemOptions)
        {
            // The three lists are set only when a "common" object exists; otherwise the previous
            // lists are kept.
            if (upgradableItemOptions.ContainsKey(COMMON_UPGRADES_NAME))
            {
                var chipsInfo = upgradableItemOptions[COMMON_UPGRADES_NAME] as JsonObject;
                if (chipsInfo == null)
                    return;
                // Round-trips the object through its JSON text so each attribute can be
                // deserialized separately into a list of ints.
                var chipsInfos = JsonWrapper.DeserializeObject<Dictionary<string, System.Object>>(chipsInfo.ToString());
                
                ChipsCharacteristicsCosts = JsonWrapper.DeserializeObject<List<int>>(chipsInfos[COST_CHIPS_ATTRIBUTE].ToString());
                ChipsCharacteristicsDurations = JsonWrapper.DeserializeObject<List<int>>(chipsInfos[DURATIONS_ATTRIBUTE].ToString());
                ChipsCharacteristicsImmediatelySpeedUpCosts = JsonWrapper.DeserializeObject<List<int>>(chipsInfos[COSTS_IMMEDIATE_MONEYS_ATTRIBUTE].ToString());
            }
        }

        public static int GetChipLevelCost(int chipLevel)
        {
            // Out-of-range levels map to the nearest end: with [10, 20, 30], level 5 reads 30 and
            // level -1 reads 10.
            chipLevel = Mathf.Clamp(chipLevel, 0, chipsLevelsExperiences.Count - 1);
            return chipsLevelsExperiences[chipLevel];
        }
        
        public static float GetBuyingChipsDiscount(int count)
        {
            float res = 0;
            // Takes the first range in array order whose inclusive bounds hold count and turns its
            // percent into a fraction, e.g. minLevel 10, maxLevel 49, percent 15 gives 0.15 for
            // count 20; no match yields 0.
            foreach (var discount in ChipsDiscounts)
            {
                if (count >= discount.minLevel && count <= discount.maxLevel)
                {
                    res = discount.percent / 100f;
                    break;
                }
            }
            return res;
        }
    }
}
