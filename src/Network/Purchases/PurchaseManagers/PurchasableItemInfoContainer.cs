/*
 * Maps item ids to price info for items the player can still buy, kept current by backend events.
 * Initialize subscribes handlers to logout, unlockable-item, inventory, catalog and purchaser-init
 * events, and Release must remove the same set. Entries come from catalog "5" items and from
 * gameplay items whose custom data holds a hard-currency price. They are removed when the
 * inventory or player item list shows the item is owned, or all at once on logout. For real-money
 * prices, each entry also records a catalog item of matching class and price to use as the in-app
 * product.
 */
using System;
using System.Collections.Generic;
using SolleTia.BackEnd;
using PlayFab.ClientModels;
using UI.UGUI;


namespace Network.Purchases.PurchaseManagers
{
    public class PurchasableItemInfoContainer : Dictionary<string, PurchasableItemInfo>
    {
        /// <summary>
        /// PlayFab id seen at the last catalog pass; while it differs from the current id, catalog
        /// items are added without checking the inventory.
        /// </summary>
        private string savedPlayFabId;

        public void Initialize()
        {
            PlayFabLoginCtrl.onLogOut += OnLogOut;
            UnlockableItemsManager.OnPlayerItemsChanged += OnPlayerItemsChanged;
            UnlockableItemsManager.OnUnlockableItemsDataFilled += OnUnlockableItemsDataFilled;
            PlayFabInventoryCtrl.onUpdateInventory += OnUpdateInventory;
            PlayFabCatalogsCtrl.onUpdateCatalog += OnUpdateCatalog;
            PurchaseModule.OnInitializeCallback += OnInitializePurchaserCallback;
        }

        /// <summary>
        /// Must mirror Initialize exactly; any handler left subscribed keeps this instance
        /// reachable from the static events.
        /// </summary>
        public void Release()
        {
            PlayFabLoginCtrl.onLogOut -= OnLogOut;
            UnlockableItemsManager.OnPlayerItemsChanged -= OnPlayerItemsChanged;
            UnlockableItemsManager.OnUnlockableItemsDataFilled -= OnUnlockableItemsDataFilled;
            PlayFabInventoryCtrl.onUpdateInventory -= OnUpdateInventory;
            PlayFabCatalogsCtrl.onUpdateCatalog -= OnUpdateCatalog;
            PurchaseModule.OnInitializeCallback -= OnInitializePurchaserCallback;
        }

        public PurchasableItemInfo GetPurchasableItemInfo(string itemId)
        {
            // Null, empty or unknown ids give null rather than a KeyNotFoundException from the
            // indexer.
            if (string.IsNullOrEmpty(itemId) || !ContainsKey(itemId))
                return null;
            return this[itemId];
        }

        public void TryRemovePurchasableItemInfo(string itemId)
        {
            // The null check is needed because Dictionary.ContainsKey throws on a null key.
            if (itemId != null && ContainsKey(itemId))
                Remove(itemId);
        }

        private void OnLogOut()
        {
            Clear();
        }

        private void OnPlayerItemsChanged(List<PlayerUnlockItem> playerUnlockItems)
        {
            foreach (PlayerUnlockItem playerItem in playerUnlockItems)
                TryRemovePurchasableItemInfo(playerItem.itemId);
        }

        private void OnInitializePurchaserCallback()
        {
            // Catalog first, then inventory, so entries just added for items the player already
            // owns are removed again.
            OnUpdateCatalog("5");
            OnUpdateInventory();
        }

        void OnUpdateInventory()
        {
            var inventorySnapshot = PlayFabInventoryCtrl.InventorySnapshot;
            foreach (var inventorySnapshotItem in inventorySnapshot)
            {
                TryRemovePurchasableItemInfo(inventorySnapshotItem.ItemId);
            }
        }

        private void OnUnlockableItemsDataFilled(Dictionary<string, GameplayItemInfo> allGameplayItemInfo)
        {
            foreach (var itemInfoPair in allGameplayItemInfo)
                TryAddPurchasableItemInfoFromBuyableCustomData(itemInfoPair.Value);
        }

        void OnUpdateCatalog(string catalogName)
        {
            // Only catalog "5" is tracked; updates to any other catalog are ignored.
            if (catalogName != "5")
                return;
            var catalog = PlayFabCatalogsCtrl.GetCatalog(catalogName);
            foreach (var catalogItem in catalog)
                TryAddPurchasableItemInfoFromCatalogItem(catalogItem);
            // Saved only after the loop, so during the first pass after a login change the
            // inventory check is skipped.
            savedPlayFabId = PlayFabCtrl.PlayFabId;
        }

        private void TryAddPurchasableItemInfoFromBuyableCustomData(GameplayItemInfo itemInfo)
        {
            if (string.IsNullOrEmpty(itemInfo?.CustomData))
                return;

            // Only Tower, Character and Reinforcement items can become purchasable from custom
            // data.
            if (itemInfo.itemType == GameplayItemType.Tower || itemInfo.itemType == GameplayItemType.Character ||
                itemInfo.itemType == GameplayItemType.Reinforcement)
            {
                // Custom data must look like "MO:250": two parts, a hard currency and an unsigned
                // price. "GD:100", "MO:abc" and "MO:1:2" all fall through to removal.
                var parts = itemInfo.CustomData.Split(':');
                if (parts.Length == 2)
                {
                    var currency = parts[0];
                    if (currency != null &&
                        currency.IsHardCurrency() &&
                        uint.TryParse(parts[1], out var price))
                    {
                        AddPurchasableItemInfo(itemInfo.itemId, currency, price, null);
                        return;
                    }
                }
            }

            // Any item that does not qualify loses an existing entry, so an outdated price never
            // lingers.
            TryRemovePurchasableItemInfo(itemInfo.itemId);
        }

        private void TryAddPurchasableItemInfoFromCatalogItem(CatalogItem catalogItem)
        {
            if (catalogItem == null || catalogItem.ItemId == null)
                return;

            // Added only if the item is purchasable, is not already in the inventory (unless the
            // account changed), and has at least one price.
            if (catalogItem.IsPurchasableItem() &&
                (savedPlayFabId != PlayFabCtrl.PlayFabId || PlayFabInventoryCtrl.GetItemById(catalogItem.ItemId) == null) &&
                catalogItem.VirtualCurrencyPrices != null &&
                catalogItem.VirtualCurrencyPrices.Count > 0)
            {
                // Takes the first key in the price dictionary's enumeration order as the currency.
                var currency = new List<string>(catalogItem.VirtualCurrencyPrices.Keys)[0];
                var price = catalogItem.VirtualCurrencyPrices[currency];
                var inapClass = GetInapItemClassForItem(catalogItem);
                AddPurchasableItemInfo(catalogItem.ItemId, currency, price, inapClass);
                return;
            }
            TryRemovePurchasableItemInfo(catalogItem.ItemId);
        }

        private void AddPurchasableItemInfo(string itemId, string currency, uint price, string inapClass)
        {
            var purchaseInfo = new PurchasableItemInfo
            {
                ItemId = itemId,
                Currency = currency,
                Price = price,
                IAPItemId = ExtractIAPIdForPrice(inapClass, currency, price),
            };
            // An existing entry is overwritten, so a repeated catalog or data event refreshes the
            // price instead of throwing on a duplicate key.
            if (ContainsKey(itemId))
                this[itemId] = purchaseInfo;
            else
                Add(itemId, purchaseInfo);
        }

        /// <summary>
        /// Gives null unless the currency is "RM". It returns the first catalog item that has the
        /// same class, is known to PurchaseModule, and whose "RM" price equals the given one; a
        /// price of 199 with class "buyable-item" matches such an item priced RM 199.
        /// </summary>
        string ExtractIAPIdForPrice(string inapClass, string currency, uint realMoneyPrice, string catalogName = "5")
        {
            if (!currency.IsRealMoney())
                return null;
            var catalog = PlayFabCatalogsCtrl.GetCatalog(catalogName);
            foreach (var catalogItem in catalog)
            {
                if (catalogItem.ItemClass == inapClass &&
                    PurchaseModule.IsPurchasableItem(catalogItem.ItemId) &&
                    realMoneyPrice == ExtractRealMoneyPrice(catalogItem))
                {
                    return catalogItem.ItemId;
                }
            }
            return null;
        }

        string GetInapItemClassForItem(CatalogItem catalogItem)
        {
            var customData = catalogItem?.GetCustomData();
            // Items without an "inapClass" custom-data key fall back to "buyable-item".
            if (customData == null || !customData.ContainsKey("inapClass"))
                return "buyable-item";
            // The as-cast yields null when the stored value is not a string.
            return customData["inapClass"] as string;
        }

        private uint ExtractRealMoneyPrice(CatalogItem catalogItem)
        {
            if (catalogItem.VirtualCurrencyPrices != null &&
                catalogItem.VirtualCurrencyPrices.Count > 0 &&
                catalogItem.VirtualCurrencyPrices.ContainsKey("RM"))
                return catalogItem.VirtualCurrencyPrices["RM"];
            // 0 for items with no "RM" price, so they match only a real-money price of 0.
            return 0;
        }
    }
}
