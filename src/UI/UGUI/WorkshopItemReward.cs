using SolleTia.BackEnd;
using PlayFab.ClientModels;
using UnityEngine;

namespace UI.UGUI {
    /// <summary>
    /// Represents abstract concrete produced or rewarded items received from a Workshop
    /// </summary>
    public abstract class WorkshopItemReward {
        /// <summary>
        /// Create graphic objects of the rewarded item and any additional elements
        /// </summary>
        /// <param name="parent">The graphic objects of the rewarded item should be creted under this object's heirarcy</param>
        public abstract void CreateGraphics(GameObject parent);
        
        /// <summary>
        /// The new workshop level if this instance represents a rewarded item, null is this instance represents a produced item.
        /// </summary>
        public virtual int? NewWorkshopLevel {
            // Produced items have no level, so the panel picks the produced-items panel for them.
            // Only subclasses that return a level get the level-up panel.
            get { return null; }
        }

        /// <summary>
        /// Creates graphic objects for catalog item
        /// </summary>
        /// <param name="parent">The parent for the created graphic objects</param>
        /// <param name="catalogItem">The catalog item for which the prefabs will be created</param>
        protected void CreateGraphicObject(GameObject parent, CatalogItem catalogItem) {
            // Each catalog item gets its own prefab instance. Moving it to the last sibling keeps
            // the previews in the order the items were passed in.
            GameObject workshopRewardObj = UIHelper.AddChild(parent, WorkshopRewardsCreator.WorkshopRewardPrefab);
            workshopRewardObj?.GetComponent<WorkshopCurrencyPreview>()?.CreateGraphic(catalogItem);
            workshopRewardObj?.GetComponent<RectTransform>()?.SetAsLastSibling();
        }
    }
}
