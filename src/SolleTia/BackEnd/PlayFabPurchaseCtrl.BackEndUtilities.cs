/*
 * Buys, prices and sells catalogue items through the PlayFab client API, either with direct
 * PurchaseItem calls or by running CloudScript functions. Purchase details come from the
 * catalogue: an item's custom data may redirect to another item's price, may set its own sell
 * price, or the first virtual currency price is used. After a server call succeeds, each flow logs
 * metrics and refreshes user info and inventory before the caller's callback runs, so callbacks
 * fire asynchronously and often report the refresh outcome. Excess-part sales also lower the
 * matching local items' RemainingUses straight away.
 */
using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using Core.Metrica;
using UnityEngine;
using SolleTia.BackEnd.Inventory;
using UI.UGUI;

namespace SolleTia.BackEnd
{
    public class PlayFabPurchaseCtrl
    {
        public const int GUN_SELL_RETURN = 50;
        public const int GUN_CRAFT_PRICE = 200;

        #region Declarations
        #region PlayFab title data
        protected const string DATA_CODE_PURCHASE_INFO              = "PurchaseInfo";
        protected const string DATA_CODE_PURCHASE_INFO_PURCHASE_AS  = "purchaseAs";
        protected const string DATA_CODE_PURCHASE_INFO_ITEM_ID      = "ItemID";
        #endregion

        #region PlayFab catalogue
        protected const string CUSTOM_DATA_CODE_SELL_AMOUNT     = "SellAmount";
        protected const string CUSTOM_DATA_CODE_SELL_CURRENCY   = "SellCurrency";
        #endregion

        public delegate void PurchaseCallBack(bool result, List<ItemInstance> items = null, PlayFabError error = null);
        public delegate void SellCallBack(bool result, string itemInstanceId);
        /// <summary>
        /// Price details for one catalogue item. The default value has null itemId and
        /// virtualCurrency, so IsEmpty is true; the lookups below return that default when nothing
        /// is found.
        /// </summary>
        public struct PurchaseInfo
        {
            public string itemId;
            public string catalog;
            public string virtualCurrency;
            public uint price;
            public uint count;

            /// <summary>
            /// True when there is no item id or no currency. A zero price alone does not make the
            /// info empty.
            /// </summary>
            public bool IsEmpty
            {
                get { return string.IsNullOrEmpty(itemId) || string.IsNullOrEmpty(virtualCurrency); }
            }
        }

        #endregion

        #region Purchase info
        /// <summary>
        /// Looks up the item's catalogue entry through its ItemId and CatalogVersion. A null
        /// instance gives the empty default.
        /// </summary>
        public static PurchaseInfo GetPurchaseInfo(ItemInstance itemInstance)
        {
            if (itemInstance == null)
                return default(PurchaseInfo);

            return GetPurchaseInfo(itemInstance.ItemId, itemInstance.CatalogVersion);
        }

        /// <summary>
        /// An empty catalogId searches with the item id alone; any other value limits the lookup to
        /// that catalogue.
        /// </summary>
        public static PurchaseInfo GetPurchaseInfo(string itemId, string catalogId = "")
        {
            var catalogItem = string.IsNullOrEmpty(catalogId)
                ? PlayFabCatalogsCtrl.FindCatalogItem(itemId)
                : PlayFabCatalogsCtrl.FindCatalogItem(itemId, catalogId);

            return GetPurchaseInfo(catalogItem);
        }

        /// <summary>
        /// A PurchaseInfo redirect in custom data wins over everything else. Otherwise the price is
        /// the sell price of this item, and count is its consumable usage count or its bundle size.
        /// </summary>
        public static PurchaseInfo GetPurchaseInfo(CatalogItem ctItem)
        {
            if (ctItem == null)
                return default(PurchaseInfo);

            var purchaseInfo = GetCustomPurchaseInfo(ctItem);
            if (!purchaseInfo.IsEmpty)
                return purchaseInfo;

            purchaseInfo = new PurchaseInfo
            {
                itemId = ctItem.ItemId,
                catalog = ctItem.CatalogVersion,
            };

            // GetSellPrice never returns a null currency. With no price data it returns "MO" with
            // 0, so the result is not IsEmpty.
            var sellPrice = GetSellPrice(ctItem);
            purchaseInfo.virtualCurrency = sellPrice.Key;
            purchaseInfo.price = sellPrice.Value;

            // Example: a bundle with two bundled items and one result table gives 3. A usage count
            // takes precedence over the bundle.
            uint count = 0;
            if (ctItem.Consumable != null && ctItem.Consumable.UsageCount.HasValue)
            {
                count = ctItem.Consumable.UsageCount.Value;
            }
            else if (ctItem.Bundle != null)
            {
                if (ctItem.Bundle.BundledItems != null)
                    count += (uint)ctItem.Bundle.BundledItems.Count;

                if (ctItem.Bundle.BundledResultTables != null)
                    count += (uint)ctItem.Bundle.BundledResultTables.Count;
            }

            // Items with no usage count and an empty or missing bundle are counted as a single
            // unit.
            purchaseInfo.count = count > 0 ? count : 1;
            return purchaseInfo;
        }

        /// <summary>
        /// Reads custom data of the form PurchaseInfo.ItemID. When the ID is a string, it returns
        /// the purchase info of that other item, found without a catalogue filter. Parse errors are
        /// logged and give the empty default.
        /// </summary>
        protected static PurchaseInfo GetCustomPurchaseInfo(CatalogItem ctItem)
        {
            if (ctItem == null)
                return default(PurchaseInfo);

            try
            {
                var data = ctItem.GetCustomData();
                if (data != null)
                {
                    var purchaseInfoData = PlayFabUtilities.FindJsonObject(data, DATA_CODE_PURCHASE_INFO);
                    if (purchaseInfoData != null)
                    {
                        var purchaseItemId = PlayFabUtilities.FindJsonObject(purchaseInfoData, DATA_CODE_PURCHASE_INFO_ITEM_ID);
                        if (purchaseItemId is string)
                            return GetPurchaseInfo(purchaseItemId as string);
                    }
                }
            }
            catch (Exception e)
            {
                Core.Debug.LogErrorPlayFab(e);
            }

            return default(PurchaseInfo);
        }
        #endregion Purchase info

        #region Public methods
        #region Buy, result immediately
        /// <summary>
        /// Buys through the buyCollectableItem CloudScript. The item counts as bought only when the
        /// function result has status "OK". Then metrics are reported, user info and inventory are
        /// refreshed, and callBack gets the inventory refresh result with no item list.
        /// </summary>
        public static void PurchaseCollectableItem(string itemId, string catalogVersion, string virtualCurrency, int price, PurchaseCallBack callBack)
        {
            // Wraps callBack so the bool from UpdateInventory can be passed on with the default
            // items and error arguments.
            Action<bool> inventoryUpdateCallBack = result =>
            {
                if (callBack != null)
                    callBack.Invoke(result);
            };

            var request = new ExecuteCloudScriptRequest
            {
                FunctionName = "buyCollectableItem",
                SpecificRevision = 847,
                FunctionParameter = new
                {
                    itemId,
                    catalog = catalogVersion,
                }
            };

            Action<ExecuteCloudScriptResult> onSuccess = (result) =>
            {
                try
                {
                    // A result that is not a JSON object, or one with no status key, throws here.
                    // The catch logs it and the code falls through to callBack(false).
                    var dict = result.FunctionResult as JsonObject;
                    if (dict["status"] as string == "OK")
                    {
                        OnPurchaseSuccess(itemId, catalogVersion, virtualCurrency, price);
                        PlayFabUserInfoCtrl.UpdateUserInfo();
                        PlayFabInventoryCtrl.UpdateInventory(inventoryUpdateCallBack);
                        Core.Debug.LogPlayFab("PurchaseCollectableItem return value: " + result.FunctionResult);

                        StatisticCtrl.AddPurchaseEvent(itemId);
                        // Returning here stops the failure callback below from also firing after a
                        // success.
                        return;
                    }
                }
                catch (Exception ex)
                {
                    Core.Debug.LogErrorPlayFab("PurchaseCollectableItem ERROR: " + ex);
                }

                if (callBack != null)
                    callBack(false);
            };

            // Transport or API errors report failure to the caller first, then go to the shared
            // PlayFab error handler.
            Action<PlayFabError> onError = error =>
            {
                if (callBack != null)
                    callBack(false);
                PlayFabErrorCtrl.onError(error);
            };

            PlayFabClientAPI.ExecuteCloudScript(request, onSuccess, onError);
        }

        /// <summary>
        /// Runs the buyFreeItem CloudScript for the given item and catalogue. Only itemId and
        /// catalog are sent; price and currency are ignored. No function status is checked, so
        /// callBack gets the outcome of the user info refresh that follows.
        /// </summary>
        public static void BuyItem(PurchaseInfo purchaseInfo, PurchaseCallBack callBack)
        {
            Action<PlayFabError> onError = error =>
            {
                callBack.Invoke(false, error: error);
                PlayFabErrorCtrl.onError(error);
            };

            Action<ExecuteCloudScriptResult> onSuccess = delegate (ExecuteCloudScriptResult result)
            {
                try
                {
                    // The boolean flags choose what UpdateUserInfo refreshes; callBack receives
                    // the bool it reports.
                    PlayFabUserInfoCtrl.UpdateUserInfo((b) => {
                        callBack?.Invoke(b);
                    }, true, true, true, true, false, false, false);
                }
                catch (Exception ex)
                {
                    Core.Debug.LogErrorPlayFab("PurchaseCollectableItem ERROR: " + ex);
                    if (callBack != null)
                        callBack(false);
                }
            };

            var request = new ExecuteCloudScriptRequest
            {
                FunctionName = "buyFreeItem",
                FunctionParameter = new
                {
                    itemId = purchaseInfo.itemId,
                    catalog = purchaseInfo.catalog,
                },
                SpecificRevision = 847,
            };
            PlayFabClientAPI.ExecuteCloudScript(request, onSuccess, onError);
        }
        #endregion Buy, result immediately

        #region BuyItem, result later
        /// <summary>
        /// An empty PurchaseInfo fails at once, on the calling thread, with an empty item list and
        /// no error.
        /// </summary>
        public static void PurchaseItem(PurchaseInfo purchaseInfo, PurchaseCallBack callBack)
        {
            if (purchaseInfo.IsEmpty)
            {
                if (callBack != null)
                    callBack(false, new List<ItemInstance>(), null);

                return;
            }

            // The uint price is cast to int as PurchaseItemRequest expects, with no range check.
            PurchaseItem(purchaseInfo.itemId, purchaseInfo.catalog, purchaseInfo.virtualCurrency, (int)purchaseInfo.price, callBack);
        }

        /// <summary>
        /// Uses the first key that VirtualCurrencyPrices enumerates as the currency. The list copy
        /// is only there to index that first key.
        /// </summary>
        public static void PurchaseItem(CatalogItem catalogItem, PurchaseCallBack callBack)
        {
            if (catalogItem == null || catalogItem.VirtualCurrencyPrices == null || catalogItem.VirtualCurrencyPrices.Count <= 0)
            {
                if (callBack != null)
                    callBack(false, new List<ItemInstance>(), null);

                return;
            }

            var keysList = new List<string>(catalogItem.VirtualCurrencyPrices.Keys);
            var virtualCurrency = keysList[0];

            PurchaseItem(catalogItem.ItemId, catalogItem.CatalogVersion, virtualCurrency, (int)catalogItem.VirtualCurrencyPrices[virtualCurrency], callBack);
        }

        /// <summary>
        /// Buys directly with PlayFabClientAPI.PurchaseItem. On success it reports metrics and
        /// refreshes user info. Only after the inventory refresh finishes does callBack get the
        /// refresh result plus the purchased items.
        /// </summary>
        protected static void PurchaseItem(string itemId, string catalogVersion, string virtualCurrency, int price, PurchaseCallBack callBack)
        {
            // The lambdas capture the variable, not its value. The reassignment after a successful
            // purchase is therefore what inventoryUpdateCallBack later passes on.
            var resultItems = new List<ItemInstance>();
            Action<bool> inventoryUpdateCallBack = result =>
            {
                if (callBack != null)
                    callBack(result, resultItems, null);
            };

            Action<PurchaseItemResult> callback = (result) =>
            {
                // A success response with no items is treated as a failed purchase, and no metrics
                // or refresh happen.
                if (result.Items == null || result.Items.Count < 1)
                {
                    callBack(false, resultItems);
                    return;
                }

                OnPurchaseSuccess(itemId, catalogVersion, virtualCurrency, price);

                resultItems = result.Items;
                PlayFabUserInfoCtrl.UpdateUserInfo();
                // Passing the wrapper here means callBack fires once the inventory refresh
                // completes, not when the purchase response arrives.
                PlayFabInventoryCtrl.UpdateInventory(inventoryUpdateCallBack);

                StatisticCtrl.AddPurchaseEvent(itemId);
            };

            // The caller always gets the error. InsufficientFunds skips the shared error handler,
            // so the caller alone handles that case.
            Action<PlayFabError> errorCallback = (error) =>
            {
                callBack(false, resultItems, error);

                if (error.Error == PlayFabErrorCode.InsufficientFunds)
                    return;

                PlayFabErrorCtrl.onError(error);
            };
            var request = new PurchaseItemRequest
            {
                ItemId = itemId,
                VirtualCurrency = virtualCurrency,
                Price = price,
                CatalogVersion = catalogVersion
            };
            PlayFabClientAPI.PurchaseItem(request, callback, errorCallback, null);
        }

        /// <summary>
        /// Reports spending as a negative currency amount; for example, a price of 120 is reported
        /// as -120. If the catalogue lookup fails, the raw itemId is used as the name and the item
        /// class is null.
        /// </summary>
        public static void OnPurchaseSuccess(string itemId, string catalogVersion, string virtualCurrency, int price)
        {
            var catalogItem = PlayFabCatalogsCtrl.GetCatalogItem(catalogVersion, itemId);

            Metrica.ReportEventCurrency(virtualCurrency, -price, catalogItem?.ItemId ?? itemId, Metrica.CurrencyCategory.SHOP, "Buy", catalogItem?.ItemClass);
            Metrica.ReportEventCurrencyFrom(catalogItem, catalogItem?.ItemId ?? itemId, Metrica.CurrencyCategory.SHOP, "Buy", catalogItem?.ItemClass);
        }
        #endregion BuyItem, result later
        #endregion Public methods

        #region Sell items
        /// <summary>
        /// Runs the sellItem CloudScript. Inventory and user info are refreshed whether or not the
        /// script reported an error. callBack receives the inventory refresh result, and the
        /// script's return value is only logged.
        /// </summary>
        public static void SellItem(string itemInstanceId, bool sellAllItems, Action<bool> callBack = null)
        {
            var request = new ExecuteCloudScriptRequest()
            {
                FunctionName = "sellItem",
                FunctionParameter = new { itemInstanceId, sellAllItems },
            };

            Action<ExecuteCloudScriptResult> resultCallback = (result) =>
            {
                PlayFabInventoryCtrl.UpdateInventory(callBack);
                PlayFabUserInfoCtrl.UpdateUserInfo();

                if (result.Error != null)
                    Core.Debug.LogPlayFab(result.Error.Message + "\n" + result.Error.StackTrace);

                Core.Debug.LogPlayFab("sell return value: " + result.FunctionResult);
            };

            // Only transport or API failures reach here, and they report false after the shared
            // handler runs.
            Action<PlayFabError> errorCallback = (error) =>
            {                
                PlayFabErrorCtrl.onError(error);

                if (callBack != null)
                    callBack(false);
            };

            PlayFabClientAPI.ExecuteCloudScript(request, resultCallback, errorCallback);
        }

        /// <summary>
        /// Sale is delegated to PlayFabInventoryGuns.SellGun. On success callBack is handed to the
        /// inventory refresh, so it fires with that refresh result; on failure it gets false at
        /// once.
        /// </summary>
        public static void SellGun(string uniqueId, Action<bool> callBack)
        {
            Action<bool> onGunSold = result =>
            {
                if (result)
                {
                    PlayFabInventoryCtrl.UpdateInventory(callBack);
                    PlayFabUserInfoCtrl.UpdateUserInfo();
                    return;
                }
                else
                {
                    if (callBack != null)
                        callBack(false);
                }
            };

            PlayFabInventoryGuns.SellGun(uniqueId, onGunSold);
        }

        /// <summary>
        /// Sells one instance's excess parts through the sellExcessParts CloudScript, wrapping the
        /// id in a one-element array. On status "OK" it lowers the local item's RemainingUses
        /// before reporting success with the same instance id.
        /// </summary>
        public static void SellExcessParts(string itemInstanceId, SellCallBack callBack = null)
        {
            var request = new ExecuteCloudScriptRequest
            {
                FunctionName = "sellExcessParts",
                SpecificRevision = 847,
                FunctionParameter = new
                {
                    itemInstanceIds = new string[] { itemInstanceId }
                }
            };

            Action<ExecuteCloudScriptResult> resultCallback = (result) =>
            {
                // A missing or non-object FunctionResult makes this dictionary lookup throw. The
                // failure branch is not reached in that case.
                var dict = result.FunctionResult as JsonObject;

                if (dict["status"] as string != "OK")
                {
                    if (callBack != null)
                        callBack(false, itemInstanceId);

                    Core.Debug.LogErrorPlayFab("SellExcessParts: " + result.FunctionResult);
                    return;
                }

                // The local inventory copy is changed directly and not refreshed from the server,
                // so UI reading it sees the sale at once.
                RemoveExcessParts(itemInstanceId);

                if (callBack != null)
                    callBack(true, itemInstanceId);

                Core.Debug.LogPlayFab("SellExcessParts: " + result.FunctionResult);
            };

            Action<PlayFabError> errorCallback = (error) =>
            {
                PlayFabErrorCtrl.onError(error);

                if (callBack != null)
                    callBack(false, itemInstanceId);
            };

            PlayFabClientAPI.ExecuteCloudScript(request, resultCallback, errorCallback);
        }

        /// <summary>
        /// Sends all ids in one sellExcessParts call. The status applies to the whole batch: on
        /// "OK" every listed instance is trimmed locally, otherwise none are.
        /// </summary>
        public static void SellExcessParts(string[] itemInstanceIds, Action<bool> callback)
        {
            var request = new ExecuteCloudScriptRequest
            {
                FunctionName = "sellExcessParts",
                SpecificRevision = 847,
                FunctionParameter = new { itemInstanceIds }
            };

            Action<ExecuteCloudScriptResult> resultCallback = (result) =>
            {
                var dict = result.FunctionResult as JsonObject;

                if (dict["status"] as string != "OK")
                {
                    if (callback != null)
                        callback(false);

                    Core.Debug.LogErrorPlayFab("SellExcessParts: " + result.FunctionResult);
                    return;
                }

                RemoveExcessParts(itemInstanceIds);

                if (callback != null)
                    callback(true);

                Core.Debug.LogPlayFab("SellExcessParts: " + result.FunctionResult);
            };

            Action<PlayFabError> errorCallback = (error) =>
            {
                PlayFabErrorCtrl.onError(error);

                if (callback != null)
                    callback(false);
            };

            PlayFabClientAPI.ExecuteCloudScript(request, resultCallback, errorCallback);
        }

        /// <summary>
        /// Values the parts above the catalogue MaxCountLimit. Only that surplus is paid for, at a
        /// quarter of the sell price unless custom SellAmount/SellCurrency is set. Example: price
        /// 20, limit 3, 10 remaining uses gives 7 parts and floor(20*7/4) = 35; forOnePart gives
        /// floor(20/4) = 5.
        /// </summary>
        public static KeyValuePair<string, uint> GetExcessPartsPrice(ItemInstance item, bool forOnePart = false)
        {
            try {
                var defaultSellPrice = new KeyValuePair<string, uint>("MO", 0);
                var ctItem = PlayFabCatalogsCtrl.GetCatalogItem(item.CatalogVersion, item.ItemId);

                var sellPrice = GetSellPrice(ctItem);
                // A zero price returns at once with whatever currency GetSellPrice found, not
                // necessarily "MO".
                if (sellPrice.Value == 0)
                {
                    return sellPrice;
                }

                var data = ctItem.GetCustomData();
                if (data == null)
                {
                    return defaultSellPrice;
                }

                if (!data.ContainsKey("MaxCountLimit"))
                {
                    return defaultSellPrice;
                }

                var maxSellCount = Convert.ToUInt32(data["MaxCountLimit"]);
                var hasSpecSellPrice = data.ContainsKey(CUSTOM_DATA_CODE_SELL_AMOUNT) && data.ContainsKey(CUSTOM_DATA_CODE_SELL_CURRENCY);
                // Items with no usage count, or at or below the limit, have nothing to sell.
                if (!item.RemainingUses.HasValue || item.RemainingUses.Value <= maxSellCount)
                {
                    return defaultSellPrice;
                }

                var sellCount = (uint)(forOnePart ? 1 : item.RemainingUses.Value - maxSellCount);
                // The float division is floored, so small amounts can round to 0. Any exception,
                // such as a null item or catalogue entry, is logged and returns "MO" with 0.
                var returnPrice = (uint)Mathf.Floor((float)sellPrice.Value * sellCount / (hasSpecSellPrice ? 1 : 4));
                return new KeyValuePair<string, uint>(sellPrice.Key, returnPrice);
            } catch (Exception e){
                Core.Debug.LogErrorPlayFab(e);
                return new KeyValuePair<string, uint>("MO", 0);
            }

        }

        /// <summary>
        /// Looks up the instance's catalogue entry. When none is found it returns "MO" with 0.
        /// </summary>
        public static KeyValuePair<string, uint> GetSellPrice(ItemInstance item)
        {
            var ctItem = PlayFabCatalogsCtrl.GetCatalogItem(item.CatalogVersion, item.ItemId);
            if (ctItem == null)
                return new KeyValuePair<string, uint>("MO", 0);

            return GetSellPrice(ctItem);
        }

        /// <summary>
        /// Custom SellAmount/SellCurrency win only when both keys exist. Otherwise the first entry
        /// enumerated from VirtualCurrencyPrices is returned, or "MO" with 0 when there are no
        /// prices.
        /// </summary>
        static KeyValuePair<string, uint> GetSellPrice(CatalogItem ct)
        {
            if (ct == null)
                return new KeyValuePair<string, uint>("MO", 0);

            var data = ct.GetCustomData();
            if (data != null && data.ContainsKey(CUSTOM_DATA_CODE_SELL_AMOUNT) && data.ContainsKey(CUSTOM_DATA_CODE_SELL_CURRENCY))
            {
                var currency = Convert.ToString(data[CUSTOM_DATA_CODE_SELL_CURRENCY]);
                var amount = Convert.ToUInt32(data[CUSTOM_DATA_CODE_SELL_AMOUNT]);
                return new KeyValuePair<string, uint>(currency, amount);
            }

            if (ct.VirtualCurrencyPrices != null)
            {
                foreach (KeyValuePair<string, uint> keyValue in ct.VirtualCurrencyPrices)
                    return keyValue;
            }

            return new KeyValuePair<string, uint>("MO", 0);
        }

        //Only one product support
        static void RemoveExcessParts(string itemInstanceId)
        {
            try
            {
                RemoveRemainingUses(itemInstanceId);
            }
            catch (Exception e)
            {
                Core.Debug.LogErrorPlayFab(e);
            }
        }

        //More multi products support
        static void RemoveExcessParts(string[] itemInstanceIds)
        {
            try
            {
                for (int i = 0; i < itemInstanceIds.Length; i++)
                {
                    RemoveRemainingUses(itemInstanceIds[i]);
                }
            }
            catch (Exception e)
            {
                Core.Debug.LogErrorPlayFab(e);
            }
        }

        /// <summary>
        /// Instances not in the local inventory are ignored. Otherwise RemainingUses drops by the
        /// count that ShopCollectedProductUIHandler.CountExcessParts reports, and a count of zero
        /// or less leaves it unchanged.
        /// </summary>
        static void RemoveRemainingUses(string itemInstanceId)
        {
            var item = PlayFabInventoryCtrl.GetItemByInstanceId(itemInstanceId);
            if (item == null)
                return;

            var excessPartCount = ShopCollectedProductUIHandler.CountExcessParts(item);
            if (excessPartCount > 0)
            {
                item.RemainingUses -= excessPartCount;
            }
        }
        #endregion Sell items
    }
}
