using SolleTia.BackEnd;
using UnityEngine;

namespace UI.UGUI {
    /// <summary>
    /// Represent an abstraction of WorkshopRewards.RewardedItem for the UI
    /// </summary>
    public class WorkshopRewardedItem : WorkshopItemReward {
        /// <summary>
        /// The concrete rewarded item
        /// </summary>
        private WorkshopRewards.RewardedItemsForLevel rewardedItem;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="rewardedItem">The concrete rewarded item</param>
        public WorkshopRewardedItem(WorkshopRewards.RewardedItemsForLevel rewardedItem) {
            this.rewardedItem = rewardedItem;
        }

        /// <summary>
        /// The new workshop level if this instance represents a rewarded item, null is this instance represents a produced item.
        /// </summary>
        public override int? NewWorkshopLevel {
            // Level holds the level before this level-up. The panel shows Level + 1, so a stored 2
            // is displayed as level 3.
            get { return this.rewardedItem.Level; }
        }

        /// <summary>
        /// Create graphic objects of the rewarded item and any additional elements
        /// </summary>
        /// <param name="parent">The graphic objects of the rewarded item should be creted under this object's heirarcy</param>
        public override void CreateGraphics(GameObject parent) {
            // add the GD reward
            if (rewardedItem.Details > 0) {
                // Currency previews are added before catalog items, so details always come first,
                // then money, then items.
                GameObject rewardedDetails = UIHelper.AddChild(parent, WorkshopRewardsCreator.WorkshopRewardPrefab);
                rewardedDetails?.GetComponent<WorkshopCurrencyPreview>()?.CreateGraphic("GD", rewardedItem.Details);
                // Unlike the null-checked call above, this line throws if the child could not be
                // created.
                rewardedDetails.GetComponent<RectTransform>().SetAsLastSibling();
            }

            // add the MO reward
            if (rewardedItem.Money > 0) {
                GameObject rewardedMoney = UIHelper.AddChild(parent, WorkshopRewardsCreator.WorkshopRewardPrefab);
                rewardedMoney?.GetComponent<WorkshopCurrencyPreview>()?.CreateGraphic("MO", rewardedItem.Money);
                rewardedMoney.GetComponent<RectTransform>().SetAsLastSibling();
            }

            // add concrete catalog items, if any
            foreach (WorkshopRewards.ProducedItem producedItem in rewardedItem.Items) {
                var catalogItem = PlayFabCatalogsCtrl.GetCatalogItem(producedItem.CatalogName, producedItem.ItemId);
                
                if (catalogItem == null)
                    continue;

                // Bundles are expanded into their found contents, as for produced items.
                if (catalogItem.IsBundle()) {
                    foreach (var bundledCatalogItemId in catalogItem.Bundle.BundledItems) {
                        var bundledCatalogItem = PlayFabCatalogsCtrl.FindCatalogItem(bundledCatalogItemId);
                        if (bundledCatalogItem != null)
                            CreateGraphicObject(parent, bundledCatalogItem);
                    }
                } else {
                    CreateGraphicObject(parent, catalogItem);
                }
            }
        }
    }
        
}
