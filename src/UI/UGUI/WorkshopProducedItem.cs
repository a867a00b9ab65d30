using SolleTia.BackEnd;
using UnityEngine;

namespace UI.UGUI {
    /// <summary>
    /// Represent an abstraction of WorkshopRewards.ProducedItem for the UI
    /// </summary>
    public class WorkshopProducedItem : WorkshopItemReward {
        /// <summary>
        /// The concrete produced items
        /// </summary>
        private WorkshopRewards.ProducedItem[] producedItems;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="producedItems">The concrete produced items</param>
        public WorkshopProducedItem(WorkshopRewards.ProducedItem[] producedItems) {
            // The array is kept by reference and read only when graphics are created.
            this.producedItems = producedItems;
        }

        /// <summary>
        /// Create graphic objects of the rewarded item and any additional elements
        /// </summary>
        /// <param name="parent">The graphic objects of the rewarded item should be creted under this object's heirarcy</param>
        public override void CreateGraphics(GameObject parent) {
            // A null array would throw here. The panel only builds this type from a non-empty
            // array.
            foreach (WorkshopRewards.ProducedItem producedItem in producedItems) {
                var catalogItem = PlayFabCatalogsCtrl.GetCatalogItem(producedItem.CatalogName, producedItem.ItemId);
                
                // Items missing from the catalog are skipped silently, so a job can show fewer
                // previews than it produced.
                if (catalogItem == null)
                    continue;

                // A bundle is never shown itself. Each of its contents found in the catalog gets
                // its own preview, so a bundle of three items shows three previews.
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
