using System;
using Assets.Scripts.UI.ResultScreen;

namespace UI.UGUI
{
    /// <summary>
    /// Unlock data of one gameplay item as the title data gives it. unlockDuration is in
    /// milliseconds; CustomData is a ':'-separated string.
    /// </summary>
    [Serializable]
    public class GameplayItemInfo
    {
        private const char PLAYFAB_ID_CHAR = '-';
        private const char LOCALIZATION_CHAR = '_';

        public string itemId;
        public GameplayItemType itemType;
        public int requiredLevel;
        public int unlockPrice;
        public long unlockDuration;
        public bool isUnlockable;
        public GameplayItemBackgroundType backType;
        public string CustomData;

        /// <summary>
        /// The id turned into a localization key, e.g. "Hero-Cat" gives "hero_cat".
        /// </summary>
        public string GetItemTitleKey()
        {
            return string.IsNullOrEmpty(itemId) ? string.Empty : itemId.ToLower().Replace(PLAYFAB_ID_CHAR, LOCALIZATION_CHAR);
        }

        public string GetItemDescriptionKey()
        {
            return GetItemTitleKey() + "_description";
        }

        public string GetItemTitle()
        {
            return Localization.Get(GetItemTitleKey());
        }

        public string GetItemCategoryName()
        {
            return itemType.ToString();
        }
    }
}
