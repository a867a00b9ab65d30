/*
 * Looks up unlockable item data by item id: gameplay type, localized texts, level descriptions and
 * icon prefab. The dictionary is static, so every instance shares it, and Release on any instance
 * clears it for all of them. For unknown ids the lookups return Any, an empty string, null, or the
 * prefab of the first entry the dictionary enumerates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UI.Configs;
using UI.UGUI;
using UnityEngine;

namespace UI.Buttons
{
    public class UnlockableItemsContainer
    {
        private static Dictionary<string, UnlockableItemInfo> itemsDictionary = new Dictionary<string, UnlockableItemInfo>(128);

        public void Initialize(UnlockableItemsConfig unlockableItemsConfig)
        {
            _ButtonsExtensions.CacheUnlockableItems(itemsDictionary, unlockableItemsConfig.Categories);
        }

        public void Release()
        {
            itemsDictionary.Clear();
        }

        public GameplayItemType GetGameplayItemType(string itemId)
        {
            if (!itemsDictionary.ContainsKey(itemId))
                return GameplayItemType.Any;

            return itemsDictionary[itemId].Type;
        }

        public string GetLocalization(string itemId, LocalizationType localizationType)
        {
            if (itemsDictionary.ContainsKey(itemId))
                return Localization.Get(itemsDictionary[itemId].GetLocalizationKey(localizationType));

            return string.Empty;
        }

        public string GetDescription(string itemId, int level)
        {
            if (itemsDictionary.ContainsKey(itemId))
                return UpgradesDescriptionHelper.CombineAdditionalDescriptions(itemsDictionary[itemId].GetLocalizationDescriptions(), level);

            // For an unknown id this returns null, where GetLocalization returns an empty string.
            return null;
        }

        public GameObject GetPrefab(string itemId)
        {
            try
            {
                if (itemsDictionary.ContainsKey(itemId))
                    return itemsDictionary[itemId].IconPrefab;

                return itemsDictionary.FirstOrDefault().Value.IconPrefab;
            }
            catch (Exception e)
            {
                Core.Debug.LogErrorUI(e);
                return null;
            }
        }
    }
}
