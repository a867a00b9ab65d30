/*
 * Serialized data for unlockable items grouped into typed categories, plus a runtime wrapper.
 * UnlockableItemInfo joins one item's data with its category type and an icon prefab. It reads
 * localization keys and upgrade descriptions through that data and returns empty or null values
 * where the data is missing.
 */
using UI.Buttons;
using UI.UGUI;
using UnityEngine;

namespace UI.Configs
{
    [System.Serializable]
    public class UnlockableItemData
    {
        [SerializeField] public string Id;
        [SerializeField] public UpgradeDescription[] UpgradeDescriptions;
        [SerializeField] public LocalizationDescriptionEntry LocalizationDescription;
    }

    public class UnlockableItemInfo
    {
        public GameplayItemType Type { get; private set; }
        public GameObject IconPrefab { get; private set; }
        public string Id => unlockableItemData.Id;

        private UnlockableItemData unlockableItemData;

        public UnlockableItemInfo(UnlockableItemData itemData, GameplayItemType itemType, GameObject iconPrefab)
        {
            // The wrapper keeps a reference to the serialized data, so Id and the getters read its
            // current values.
            unlockableItemData = itemData;
            IconPrefab = iconPrefab;
            Type = itemType;
        }

        public string GetLocalizationKey(LocalizationType localizationType)
        {
            // Any missing data, missing description or missing key gives string.Empty, as does a
            // type other than Title or Description.
            switch (localizationType)
            {
                case LocalizationType.Title:
                    return unlockableItemData?.LocalizationDescription?.TitleKey ?? string.Empty;

                case LocalizationType.Description:
                    return unlockableItemData?.LocalizationDescription?.DescriptionKey ?? string.Empty;
            }

            return string.Empty;
        }

        public UpgradeDescription[] GetLocalizationDescriptions()
        {
            // Returns null when no item data was given.
            return unlockableItemData?.UpgradeDescriptions;
        }
    }

    [System.Serializable]
    public class UnlockableItemsCategory
    {
        [SerializeField] public string Name;
        [SerializeField] public GameplayItemType Type;
        [SerializeField] public UnlockableItemData[] ItemsData;
        [SerializeField] public GameObject[] categoryIcons;
    }

    [CreateAssetMenu(fileName = "UnlockableItemsConfig", menuName = "Configs/UI/UnlockableItemsConfig")]
    public class UnlockableItemsConfig : ScriptableObject
    {
        [SerializeField] public UnlockableItemsCategory[] Categories;
    }
}
