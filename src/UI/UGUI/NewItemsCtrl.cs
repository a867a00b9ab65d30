using System.Collections.Generic;

namespace UI.UGUI
{
    /// <summary>
    /// Items the player has just got (new) or just unlocked, kept until the equipment panel is
    /// seen, which clears them. New weapons are also listed apart.
    /// </summary>
    public static class NewItemsCtrl
    {
        private static readonly HashSet<string> newItems = new HashSet<string>();
        private static readonly HashSet<string> newWeapons = new HashSet<string>();
        private static readonly HashSet<string> newUnlockedItems = new HashSet<string>();

        public static void AddNewItem(string itemId, bool isWeapon = false)
        {
            if (string.IsNullOrEmpty(itemId))
            {
                return;
            }
            newItems.Add(itemId);
            if (isWeapon)
            {
                newWeapons.Add(itemId);
            }
        }

        public static void AddNewUnlockedItem(string itemId)
        {
            if (!string.IsNullOrEmpty(itemId))
            {
                newUnlockedItems.Add(itemId);
            }
        }

        public static void ClearNewItems()
        {
            newItems.Clear();
            newWeapons.Clear();
        }

        public static void ClearNewUnlockedItems()
        {
            newUnlockedItems.Clear();
        }
    }
}
