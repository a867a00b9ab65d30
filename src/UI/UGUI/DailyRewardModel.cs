/*
 * Serializable data for one daily reward: its day, id, category, rare flag, default item and
 * optional extra items.
 */
using System;

namespace UI.UGUI
{
    [Serializable]
    public class DailyRewardModel
    {
        public int day;
        public string id;
        public string cat;
        public bool rare;
        public DailyRewardItem[] items;
        public DailyRewardItem defaultItem;

        /// <summary>
        /// Returns false for both a null and an empty items array.
        /// </summary>
        public bool HasExtraItems()
        {
            return items != null && items.Length != 0;
        }
    }

    [Serializable]
    public class DailyRewardItem
    {
        public string id;
        public string cat;
    }
}
