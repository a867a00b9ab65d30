/*
 * Handles shop entries that can be assembled from parts. An inventory item's RemainingUses counts
 * the collected parts, and its created custom-data flag marks the finished item. InitItem runs the
 * base price and graphic setup, then sets the ShopState and the progress slider from the
 * MaxCountLimit custom-data value. ShowPrice scales the cost by the parts still missing.
 * PlayerHasItem is overridden so that collectibles only count as owned once created, which also
 * changes the base availability check and the clothes logic that call it.
 */
using PlayFab.ClientModels;
using PlayFab.Json;
using SolleTia.BackEnd;
using UnityEngine;
using UnityHelpers;

namespace UI.UGUI
{
    public class ShopCollectedProductUIHandler : ShopProductUIHandler
    {
        public enum ShopState
        {
            NotReady = 0,
            Purchased = NotReady+50,
            ReadyForBye = 100,
            ReadyForCreate = ReadyForBye+100
        }

        /// <summary>
        /// Tag that marks a catalog item as collected from parts; items without it are judged by
        /// inventory presence alone.
        /// </summary>
        public const string TAG_CODE_COLLECTIBLE_ITEM = "#$%#$%#";
        public const string CUSTOM_DATA_CODE_CREATED = "created";

        [SerializeField] protected CardCountSlider progress;

        /// <summary>
        /// Inventory instance for productId, refreshed by InitItem and also overwritten as a side
        /// effect of PlayerHasItem.
        /// </summary>
        protected ItemInstance partsItem;
        protected ShopState state = ShopState.NotReady;
        [SerializeField]
        protected Animator progressAnimator;
        public ItemInstance PartsItem { get { return partsItem; } }
        public ShopState State { get { return state; } }

        /// <summary>
        /// Counts parts above the cap: RemainingUses 7 with MaxCountLimit 5 gives 2. It returns 0
        /// for a null item, an unknown catalog item, missing tags or custom data, a missing cap,
        /// null uses, or uses at or under the cap.
        /// </summary>
        public static int CountExcessParts(ItemInstance item)
        {
            if (item == null) return 0;

            CatalogItem catalogItem = PlayFabCatalogsCtrl.GetCatalogItem(item.CatalogVersion, item.ItemId);
            JsonObject cData = catalogItem?.GetCustomData();
            if (catalogItem?.Tags == null || cData == null) return 0;
            if (!cData.ContainsKey("MaxCountLimit")) return 0;

            int maxParts = System.Convert.ToInt32(cData["MaxCountLimit"]);
            if (!item.RemainingUses.HasValue || item.RemainingUses.Value <= maxParts) return 0;

            return item.RemainingUses.Value - maxParts;
        }

        /// <summary>
        /// True only when the created custom-data value parses as true; bool.Parse throws on any
        /// text other than true or false.
        /// </summary>
        public static bool ItemIsCreated(ItemInstance item)
        {
            return item?.CustomData != null && item.CustomData.ContainsKey(CUSTOM_DATA_CODE_CREATED) &&
                   bool.Parse(item.CustomData[CUSTOM_DATA_CODE_CREATED]);
        }

        protected override void InitItem(CatalogItem catalogItem)
        {
            base.InitItem(catalogItem);

            partsItem = null;
            partsItem = PlayFabInventoryCtrl.GetItemById(productId);

            // Owned items need no price or progress; for collectibles this means the created flag
            // is set.
            if (PlayerHasItem(catalogItem))
            {
                if (progress) progress.gameObject.SetActive(false);
                HidePrice();
                state = ShopState.Purchased;
                return;
            }

            if (exclusiveItem || defaultItem)
            {
                // Default items count as purchased and exclusive ones stay NotReady; neither shows
                // a price or progress.
                state = defaultItem ? ShopState.Purchased : ShopState.NotReady;
                if (progress) progress.gameObject.SetActive(false);
                HidePrice();
                return;
            }

            // The same catalog item is looked up again by catalogId and productId so its custom
            // data can be read.
            CatalogItem crate = PlayFabCatalogsCtrl.GetCatalogItem(catalogId, productId);
            if (crate == null)
            {
                Debug.LogError("Can't find product: " + productId + " in catalog" + catalogId);
                state = ShopState.NotReady;
                return;
            }

            JsonObject cData = crate.GetCustomData();
            if (cData == null)
            {
                Debug.LogError("miss data: " + productId);
                state = ShopState.NotReady;
                return;
            }

            // Reward-tagged items only lose the progress bar. The state is left as set by an
            // earlier InitItem, or NotReady on the first run, and any price shown by the base
            // stays.
            if (crate.Tags != null && crate.Tags.Contains(TAG_CODE_REWARD))
            {
                if(progress)progress.gameObject.SetActive(false);

                return;
            }

            int maxParts = 0;
            // Convert.ToInt32 accepts the value whether it is stored as a number or as numeric
            // text.
            if (cData.ContainsKey("MaxCountLimit")) maxParts = System.Convert.ToInt32(cData["MaxCountLimit"]);

            int currentParts = 0;
            if (partsItem != null && partsItem.RemainingUses != null) currentParts = partsItem.RemainingUses.Value;

            // Having enough parts takes priority over buying: the card plays its ready-to-craft
            // state from normalized time 0; otherwise it can be bought only if it has a virtual
            // currency price.
            if (ItemReadyForCreation(crate))
            {
                state = ShopState.ReadyForCreate;
                progressAnimator.Play("CardProgression-ReadyToCraft", -1, 0);
            }
            else
                state = (catalogItem.VirtualCurrencyPrices != null && catalogItem.VirtualCurrencyPrices.Count > 0) ? ShopState.ReadyForBye : ShopState.NotReady;

            // A cap of 0 or 1 leaves nothing to count, so the slider is hidden; a cap of 5 with 3
            // parts passes 3 and 5 to SetProgress.
            if (maxParts <= 1)
            {
                if (progress) progress.gameObject.SetActive(false);
            }
            else
            {
                SetProgress(currentParts, maxParts);
            }
        }

        protected override void ShowPrice(CatalogItem catalogItem)
        {
            ItemInstance item = PlayFabInventoryCtrl.GetItemById(catalogItem.ItemId);

            if (item != null && catalogItem.Tags != null && catalogItem.Tags.Contains(TAG_CODE_COLLECTIBLE_ITEM) &&
                item.RemainingUses != null)
            {
                JsonObject cData = catalogItem.GetCustomData();
                int maxParts = 1;
                // TryParse only reads a string value and sets maxParts to 0 when parsing fails,
                // which skips the scaling below.
                if (cData.ContainsKey("MaxCountLimit"))
                    int.TryParse(cData["MaxCountLimit"] as string, out maxParts);

                //scale cost to remainingUser;
                if (item.RemainingUses.Value < maxParts)
                {
                    // The price is cut to the missing share and floored: 100 with a cap of 5 and 2
                    // parts gives 100 * 3 / 5 = 60. This overwrites ProductPrice, which base
                    // InitItem sets fresh before each ShowPrice call.
                    ProductPrice = (uint) Mathf.FloorToInt(ProductPrice * ((float) (maxParts - item.RemainingUses.Value) / maxParts));
                }
            }

            base.ShowPrice(catalogItem);
        }

        /// <summary>
        /// Needs an inventory entry. For collectibles with a use count it compares parts with the
        /// cap, so 5 of 5 is ready and 4 of 5 is not; any other item in the inventory is ready.
        /// </summary>
        protected virtual bool ItemReadyForCreation(CatalogItem catalogItem)
        {
            if (catalogItem == null) return false;

            ItemInstance item = PlayFabInventoryCtrl.GetItemById(catalogItem.ItemId);
            if (item == null) return false;

            //check for need parts
            if (catalogItem.Tags != null && catalogItem.Tags.Contains(TAG_CODE_COLLECTIBLE_ITEM) &&
                item.RemainingUses != null)
            {
                JsonObject cData = catalogItem.GetCustomData();
                int maxParts = 1;
                // As in ShowPrice, a failed TryParse makes the cap 0, so any part count reads as
                // ready.
                if (cData.ContainsKey("MaxCountLimit"))
                    int.TryParse(cData["MaxCountLimit"] as string, out maxParts);

                return item.RemainingUses.Value >= maxParts;
            }


            return true;
        }

        /// <summary>
        /// Public wrapper that lets other classes call the protected override.
        /// </summary>
        public bool IsPlayerHasItem(CatalogItem catalogItem)
        {
            return PlayerHasItem(catalogItem);
        }

        protected override bool PlayerHasItem(CatalogItem catalogItem)
        {
            if (catalogItem == null) return false;

            ItemInstance item = PlayFabInventoryCtrl.GetItemById(catalogItem.ItemId);
            if (item == null) return false;

            //check for need parts
            if (catalogItem.Tags != null && catalogItem.Tags.Contains(TAG_CODE_COLLECTIBLE_ITEM) &&
                item.RemainingUses != null)
            {
                // Stores the inventory entry in partsItem as a side effect, so every ownership
                // check also refreshes it.
                partsItem = PlayFabInventoryCtrl.GetItemById(catalogItem.ItemId);
                // An entry with no custom data has not been created yet.
                if (partsItem.CustomData == null) return false;
                return partsItem.CustomData.ContainsKey(CUSTOM_DATA_CODE_CREATED) &&
                       bool.Parse(partsItem.CustomData[CUSTOM_DATA_CODE_CREATED]);
            }

            return true;
        }

        /// <summary>
        /// True while the finished item is not yet owned but enough parts are held.
        /// </summary>
        public override bool IsPlayerHasItemToReadyForCreation(CatalogItem catalogItem)
        {
            return !PlayerHasItem(catalogItem) && ItemReadyForCreation(catalogItem);
        }

        /// <summary>
        /// Shows the slider and passes max and current to SetCounter, then hides the price once
        /// current reaches max.
        /// </summary>
        private void SetProgress(int current, int max)
        {
            if (!progress) return;

            progress.gameObject.SetActive(true);
            progress.SetCounter(max, current, current, 1.5f);

            if (current >= max)
            {
                HidePrice();
            }
        }

        //fix for unavailable parts
        //could happens when user downgrade after update
        public override bool IsAvailable(CatalogItem catalogItem)
        {
            // Base tag and season checks come first. An item with a MinVersion custom-data value
            // is then shown only when ValidateGameVersion accepts it; items without custom data,
            // or without that key, pass.
            if (!base.IsAvailable(catalogItem))
            {
                return false;
            }

            JsonObject cData = catalogItem.GetCustomData();
            if (cData == null)
            {
                return true;
            }
            
            return !cData.ContainsKey("MinVersion") || (cData["MinVersion"] as string).ValidateGameVersion();
        }
    }
}
