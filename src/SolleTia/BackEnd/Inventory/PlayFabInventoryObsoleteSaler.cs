/*
 * Finds inventory items whose catalog entry marks them obsolete and sells them one at a time
 * through the sellObsolete cloud script. SellObsoleteItems lazily creates a GameObject carrying
 * this component and starts its coroutine. The coroutine snapshots the obsolete instance ids into
 * itemsForSale, sends one, and waits for OnSell to clear it before sending the next. The caller's
 * callback gets true once the queue drains, and false when a request fails or a new run replaces
 * this one. The helper destroys itself after draining the queue or after a failed sale.
 */
using PlayFab;
using PlayFab.ClientModels;
using System.Collections;
using System.Collections.Generic;
using UI.UGUI;
using UnityEngine;
using UnityHelpers;

namespace SolleTia.BackEnd.Inventory
{
    /// <summary>
    /// Оболочка на объект, который обрабатывает устаревшие предметы в инвентаре.
    /// </summary>
    public class PlayFabInventoryObsoleteSaler : MonoBehaviour
    {
        /// <summary>
        /// Gets true when the success handler ran and false when the error handler ran, plus the
        /// instance id that was sent, so OnSell can match the reply against the in-flight list.
        /// </summary>
        protected delegate void SellCallBack(bool result, string itemInstanceId);

        private const string CUSTOM_DATA_OBSOLETE_VERSION = "ObsoleteVersion";

        /// <summary>
        /// A single shared helper. Unity's overloaded == makes a destroyed instance compare equal
        /// to null, so after the helper destroys itself the next SellObsoleteItems call builds a
        /// fresh one.
        /// </summary>
        protected static PlayFabInventoryObsoleteSaler _obsoleteSaler;
        protected static Coroutine _obsoleSaleCoroutine;
        protected System.Action<bool> _callBack;
        /// <summary>
        /// itemsForSale is the queue of instance ids still to send. itemsCurrentSaling holds the id
        /// awaiting a reply, and the coroutine keeps it to at most one entry.
        /// </summary>
        protected List<string> itemsForSale = new List<string>();
        protected List<string> itemsCurrentSaling = new List<string>();

        /// <summary>
        /// Проверяет наличие устаревших предметов в инвентаре.
        /// </summary>
        public static bool HasObsoleteItems()
        {
            foreach (ItemInstance item in PlayFabInventoryCtrl.InventorySnapshot)
            {
                if (IsObsolete(item))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Проверяет, является ли предмет устаревшим.
        /// </summary>
        public static bool IsObsolete(ItemInstance item)
        {
            if (item == null)
            {
                return false;
            }

            var catalogItem = PlayFabCatalogsCtrl.GetCatalogItem(item.CatalogVersion, item.ItemId);

            // An item whose catalog entry cannot be found is treated as not obsolete and is never
            // sold.
            if (catalogItem == null)
            {
                return false;
            }

            // An item qualifies only if its tags include "obsolete" or "exchange". Null tags, or
            // tags with neither word, mean the item is kept.
            if (catalogItem.Tags == null || (catalogItem.Tags.Contains("obsolete") == false && (catalogItem.Tags.Contains("exchange") == false)))
            {
                return false;
            }

            var customData = catalogItem.GetCustomData();

            // With either tag present, missing custom data or a missing ObsoleteVersion entry
            // makes the item obsolete outright. Otherwise ValidateGameVersion on that version
            // string decides.
            return customData == null || customData.ContainsKey(CUSTOM_DATA_OBSOLETE_VERSION) == false || (customData[CUSTOM_DATA_OBSOLETE_VERSION] as string).ValidateGameVersion();
        }

        /// <summary>
        /// Запускает алгоритм продажи устаревших предметов.
        /// </summary>
        public static void SellObsoleteItems(System.Action<bool> callBack)
        {
            if (_obsoleteSaler == null)
            {
                _obsoleteSaler = (new GameObject("obsoleteProcessor", typeof(PlayFabInventoryObsoleteSaler))).GetComponent<PlayFabInventoryObsoleteSaler>();
            }

            _obsoleteSaler.StartSaling(callBack);
        }

        /// <summary>
        /// Продает устаревший предмет.
        /// </summary>
        protected static void SellObsoleteItem(string itemInstanceId, SellCallBack callBack)
        {
            var request = new ExecuteCloudScriptRequest
            {
                FunctionName = "sellObsolete",
                FunctionParameter = new { itemInstanceId }
            };

            PlayFabClientAPI.ExecuteCloudScript(request,
                (result) =>
                {
                    // Success is reported whenever this handler runs. A script error in
                    // result.Error is only logged and does not stop the queue.
                    callBack?.Invoke(true, itemInstanceId);
                    if (result.Error != null)
                    {
                        Debug.LogError("sellObsolete Error! itemInstance: " + itemInstanceId + " || " + result.Error.Message + "\n" + result.Error.StackTrace + "\n" + PlayFabCloudScriptsCtrl.ParceResultLogs(result));
                    }

                    Debug.Log("sell Obsolete return value: " + result.FunctionResult);
                },
                (error) =>
                {
                    callBack?.Invoke(false, itemInstanceId);
                    PlayFabErrorCtrl.onError(error);
                }
                );
        }

        /// <summary>
        /// Запускает алгоритм продажи устаревших предметов.
        /// </summary>
        public void StartSaling(System.Action<bool> callBack)
        {
            // Ending any earlier run first hands its callback false and halts its coroutine, so
            // each helper runs only one sale loop at a time.
            StopSaling(false);
            _callBack = callBack;
            StartCoroutine(ObsoleteSaleCoroutine());
            // Keeps the helper alive across scene loads while requests are still pending.
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Останавливает продажу устаревших предметов.
        /// </summary>
        protected void StopSaling(bool result)
        {
            // The callback is cleared right after its single invocation, so a later StopSaling
            // cannot report a second time.
            _callBack?.Invoke(result);
            _callBack = null;
            StopAllCoroutines();
        }

        /// <summary>
        /// Продает устаревшие предметы по одному.
        /// </summary>
        private IEnumerator ObsoleteSaleCoroutine()
        {
            itemsForSale.Clear();
            foreach (ItemInstance item in PlayFabInventoryCtrl.InventorySnapshot)
            {
                if (IsObsolete(item))
                {
                    itemsForSale.Add(item.ItemInstanceId);
                }
            }

            // With nothing to sell, the caller gets true at once and the helper is removed without
            // sending any request.
            if (itemsForSale.Count <= 0)
            {
                StopSaling(true);
                Destroy(gameObject);
                yield break;
            }

            // Each pass yields one frame so OnSell can run between checks, and a new request goes
            // out only when nothing is in flight. Example: with three queued ids, the first is
            // sent, and the second waits until OnSell removes the first from itemsCurrentSaling.
            while (itemsForSale.Count > 0 || itemsCurrentSaling.Count > 0)
            {
                yield return null;
                if (itemsCurrentSaling.Count < 1 && itemsForSale.Count > 0)
                {
                    string item = itemsForSale[0];
                    itemsForSale.RemoveAt(0);
                    itemsCurrentSaling.Add(item);
                    SellObsoleteItem(item, OnSell);
                }
            }

            // Once the queue and the in-flight list are both empty, inventory and user info are
            // requested again before the helper is destroyed.
            StopSaling(true);
            PlayFabInventoryCtrl.UpdateInventory(null);
            PlayFabUserInfoCtrl.UpdateUserInfo(null, true, true, false, false, false, false, false);
            Destroy(gameObject);
        }

        /// <summary>
        /// CallBack на продажу предмета.
        /// </summary>
        protected void OnSell(bool result, string itemInstanceId)
        {
            // A failed request, or a reply for an id that is not in flight, aborts the whole run
            // with false and removes the helper. Any ids still queued are not sent.
            if (result == false || itemsCurrentSaling.Contains(itemInstanceId) == false)
            {
                StopSaling(false);
                Destroy(gameObject);
                return;
            }

            itemsCurrentSaling.Remove(itemInstanceId);
        }
    }
}
