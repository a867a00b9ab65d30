using System.Collections.Generic;
using PlayFab.ClientModels;

namespace Core.Configuration.PlayFab
{
    /// <summary>
    /// The emoticons the player owns, taken from the inventory snapshot by their item class.
    /// </summary>
    public static class PlayFabEmoticonesCtrl
    {
        public const string EmoticoneItemClass = "emoticone";

        private static readonly List<string> availableEmoticones = new List<string>();

        /// <summary>
        /// Replaces the known emoticons with those in the snapshot; each id is kept once.
        /// </summary>
        public static void SplitEmoticones(List<ItemInstance> inventorySnapshot)
        {
            availableEmoticones.Clear();

            foreach (var item in inventorySnapshot)
            {
                if (item.ItemClass == EmoticoneItemClass && !availableEmoticones.Contains(item.ItemId))
                {
                    availableEmoticones.Add(item.ItemId);
                }
            }
        }
    }
}
