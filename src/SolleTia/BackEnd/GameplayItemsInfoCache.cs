/*
 * Rebuilds an id-keyed dictionary of gameplay item records from title data and answers lookups
 * from it. The getters only read what LoadGameplayItemsData put there, so they return nothing
 * until it has run, and each load replaces the earlier contents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UI.UGUI;

namespace SolleTia.BackEnd
{
    /// <summary>
    /// The gameplay items from title data ("unlockableItemsInfo"): for each item type's name, a
    /// list of records [itemId, requiredLevel, unlockPrice, unlockDuration (ms), customData]; the
    /// last field may be left out. Filled by LoadGameplayItemsData, which then raises
    /// OnUnlockableItemsDataFilled.
    /// </summary>
    public class GameplayItemsInfoCache
    {
        public const string TITLE_DATA_KEY = "unlockableItemsInfo";

        public Action<Dictionary<string, GameplayItemInfo>> OnUnlockableItemsDataFilled;

        private readonly Dictionary<string, GameplayItemInfo> items = new Dictionary<string, GameplayItemInfo>();

        public void LoadGameplayItemsData()
        {
            // Cleared first, so items dropped from title data vanish on reload, and a missing key
            // leaves the cache empty.
            items.Clear();
            var data = PlayFabTitleDataCtrl.GetTitleDataValue<Dictionary<string, List<List<string>>>>(TITLE_DATA_KEY);
            if (data != null)
            {
                foreach (var group in data)
                {
                    GameplayItemType itemType;
                    // The group name must match an enum member exactly, since no ignore-case flag
                    // is passed; an unknown group is logged and skipped whole.
                    if (!Enum.TryParse(group.Key, out itemType))
                    {
                        Core.Debug.LogErrorPlayFab("Unknown gameplay item type: " + group.Key);
                        continue;
                    }
                    foreach (var record in group.Value)
                    {
                        // A record with fewer than four fields or no id is skipped without a log.
                        if (record == null || record.Count < 4 || string.IsNullOrEmpty(record[0]))
                            continue;
                        // Keyed by id alone, so a repeated id overwrites the earlier record, even
                        // under another type; a non-numeric level, price or duration makes
                        // int.Parse throw, which ends the load before the event.
                        items[record[0]] = new GameplayItemInfo
                        {
                            itemId = record[0],
                            itemType = itemType,
                            requiredLevel = int.Parse(record[1]),
                            unlockPrice = int.Parse(record[2]),
                            unlockDuration = int.Parse(record[3]),
                            isUnlockable = true,
                            CustomData = record.Count > 4 ? record[4] : null
                        };
                    }
                }
            }
            // Raised even when the key is absent, and then with an empty dictionary; listeners get
            // the cache itself, not a copy.
            OnUnlockableItemsDataFilled?.Invoke(items);
        }

        public GameplayItemInfo GetGameplayItemInfo(string itemId)
        {
            GameplayItemInfo itemInfo;
            return itemId != null && items.TryGetValue(itemId, out itemInfo) ? itemInfo : null;
        }

        /// <summary>The items of one type by id; GameplayItemType.Any gives them all.</summary>
        public Dictionary<string, GameplayItemInfo> GetAllGameplayItemWithType(GameplayItemType itemType)
        {
            return items.Where(item => itemType == GameplayItemType.Any || item.Value.itemType == itemType)
                .ToDictionary(item => item.Key, item => item.Value);
        }

        public List<GameplayItemInfo> GetAllGameplayItemsForLevel(int level)
        {
            // Matches the given level exactly, not every level up to it.
            return items.Values.Where(item => item.requiredLevel == level).ToList();
        }
    }
}
