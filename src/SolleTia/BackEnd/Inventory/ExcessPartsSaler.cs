/*
 * Sells off surplus parts found in the cached inventory snapshot. FindExcessParts rebuilds a map
 * from item instance id to surplus count. StartSale reports success at once when that map is
 * empty; otherwise it starts a coroutine that keeps at most two sale requests in flight. Each sale
 * callback removes its id from both the in-flight list and the map, so the loop ends once every
 * request has answered. The inventory and user info are then refreshed, the map is rebuilt from
 * the new snapshot, and the caller's callback is handed to the user info refresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PlayFab.ClientModels;
using UI.UGUI;
using UnityEngine;

namespace SolleTia.BackEnd.Inventory
{
    /// <summary>
    /// Компонент для продажи излишков
    /// </summary>
    public class ExcessPartsSaler: MonoBehaviour
    {
        /// <summary>
        /// Returns the component already on the object or adds one, so repeated calls never stack
        /// duplicates.
        /// </summary>
        public static ExcessPartsSaler AddTo(GameObject toObject)
        {
            var handler = toObject.GetComponent<ExcessPartsSaler>();

            if (handler == null)
            {
                handler = toObject.AddComponent<ExcessPartsSaler>();
            }

            return handler;
        }

        public void StartSale(Action<bool> callBack)
        {
            FindExcessParts();
            
            // With nothing to sell, the callback gets true and no request is sent.
            if (this._excessParts.Count <= 0)
            {
                callBack?.Invoke(true);
                return;
            }
            
            StartCoroutine(SellExcessPartsCoroutine(callBack));
        }

        public bool HasExcessParts
        {
            get { return this._excessParts.Count > 0; }
        }

        public void FindExcessParts()
        {
            this._excessParts.Clear();
            // The map is rebuilt from scratch on each call. An item whose surplus count throws is
            // logged and skipped, so one bad item does not stop the scan.
            for (var index = 0; index < PlayFabInventoryCtrl.InventorySnapshot.Count; index++)
            {
                var itemInstance = PlayFabInventoryCtrl.InventorySnapshot[index];

                try
                {
                    int excessParts = ShopCollectedProductUIHandler.CountExcessParts(itemInstance);

                    if (excessParts <= 0)
                        continue;

                    this._excessParts[itemInstance.ItemInstanceId] = excessParts;
                }
                catch (Exception ex)
                {
                    Debug.LogError(ex);
                    continue;
                }
            }
        }

        protected IEnumerator SellExcessPartsCoroutine(Action<bool> callBack)
        {
            this._currentSellingExcessParts.Clear();
            // At most one new sale starts per frame, and none while two are pending. Example: with
            // three surplus items, two sales start over the first two frames and the third waits
            // until a callback frees a place.
            while (this._excessParts.Count > 0)
            {
                yield return null;
                if (this._currentSellingExcessParts.Count >= 2)
                    continue;

                // Picks the first id not already being sold. This is null when every remaining id
                // is in flight, and that frame is then skipped.
                var sellID = new List<string>(this._excessParts.Keys).Find(obj => !this._currentSellingExcessParts.Contains(obj));

                if (string.IsNullOrEmpty(sellID))
                    continue;

                this._currentSellingExcessParts.Add(sellID);
                
                PlayFabPurchaseCtrl.SellExcessParts(sellID, OnSellExcessPartsCallBack);
            }
            
            Debug.Log("SALING DONE!");
            PlayFabInventoryCtrl.UpdateInventory(OnEndOfExcessPartsSaling);
            PlayFabUserInfoCtrl.UpdateUserInfo(callBack, true, false, false, false, false, false, false);
        }

        protected void OnSellExcessPartsCallBack(bool result, string itemInstanceId)
        {
            // The id is dropped whatever the result, so a failed sale is not retried and the
            // coroutine still ends.
            this._currentSellingExcessParts.RemoveAll(obj => obj == itemInstanceId);
            
            this._excessParts.Remove(itemInstanceId);
        }

        protected void OnEndOfExcessPartsSaling(bool result)
        {
            FindExcessParts();
        }

        protected Dictionary<string, int> _excessParts = new Dictionary<string, int>();
        
        protected List<string> _currentSellingExcessParts = new List<string>();
    }
}
