using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI {
    /// <summary>
    /// Parses Workshop Rewards and creates graphic elements for the produced or the rewarded item
    /// </summary>
    public static class WorkshopRewardsCreator {
        /// <summary>
        /// Whether the creator was initialized
        /// </summary>
        private static bool initialized = false;

        /// <summary>
        /// The prefab that should be instantiated when creating produced or rewarded item graphic elements
        /// </summary>
        public static GameObject WorkshopRewardPrefab { get; private set; }

        /// <summary>
        /// Initializes the WorkshopRewardsCreator
        /// </summary>
        /// <param name="workshopRewardPrefab"></param>
        public static void Initialize(GameObject workshopRewardPrefab) {
            // Only the first call takes effect, so a later call with another prefab is ignored.
            // Every reward reads the prefab from here, so this must run before any graphics are
            // created.
            if (initialized) return;
            
            WorkshopRewardPrefab = workshopRewardPrefab;
            
            initialized = true;
        }

        /// <summary>
        /// Parse array of produced items and returns a workshop item reward instance for the WorkshopRewardsPanel
        /// </summary>
        /// <param name="producedItems">Produced items</param>
        /// <returns>Workshop item reward instance for the WorkshopRewardsPanel</returns>
        public static WorkshopItemReward GetRewardedItem(WorkshopRewards.ProducedItem[] producedItems) {
            // All produced items of one job become a single reward and so share one panel, unlike
            // rewards, which get one panel per level.
            return new WorkshopProducedItem(producedItems);
        }

        /// <summary>
        /// Parse workshop rewarded item and returns a corresponding workshop item reward instance for the WorkshopRewardsPanel
        /// </summary>
        /// <param name="rewardedItemsForLevel">Workshop rewarded item</param>
        /// <returns>Workshop item reward instance for the WorkshopRewardsPanel</returns>
        public static WorkshopItemReward GetRewardedItem(WorkshopRewards.RewardedItemsForLevel rewardedItemsForLevel) {
            // One reward per level reached, so a job that gains several levels shows several
            // panels in turn.
            return new WorkshopRewardedItem(rewardedItemsForLevel);
        }
    }
}
