/*
 * Keeps client-side caches of the player's PlayFab inventory, split by item class, and runs the
 * CloudScript calls that change guns. An inventory snapshot is passed to SplitItems and SplitGuns.
 * Each clears its static collection and refills it with the items its validator accepts, so the
 * caches reflect only the last snapshot passed in. Readers then query those caches, while
 * calibration, sale and conversion go through PlayFabClientAPI.ExecuteCloudScript and answer
 * through callbacks. Items whose catalog class is "guns" are converted by a temporary
 * MonoBehaviour whose coroutine keeps at most two requests in flight and refreshes inventory and
 * user info when all of them have succeeded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PlayFab;
using PlayFab.Json;
using PlayFab.ClientModels;
using UI.UGUI;

namespace SolleTia.BackEnd.Inventory
{
    /// <summary>
    /// Static cache of consumable items, shared by every caller; its contents change only when
    /// SplitItems or ConsumeItem runs.
    /// </summary>
    public static class PlayFabInventoryConsumableItems
    {
        public const string DEFAULT_CONSUMABLE = "CI-Heal";
        public const string DEFAULT_CONSUMABLE_2 = "CI-Rokets";

        public static List<ItemInstance> Items
        {
            get
            {
                return items;
            }
        }

        /// <summary>
        /// Linear search by catalog ItemId, not by instance id. When several instances share an
        /// ItemId, the first in snapshot order wins, and an id with no match gives null.
        /// </summary>
        public static ItemInstance GetItem(string itemId)
        {
            foreach (ItemInstance item in items)
            {
                if (item.ItemId == itemId)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Replaces the cache entirely, keeping an item only if ValidateItem accepts it, so an
        /// empty snapshot leaves the cache empty.
        /// </summary>
        public static void SplitItems(List<ItemInstance> inventorySnapshot)
        {
            items.Clear();

            foreach (ItemInstance item in inventorySnapshot)
            {
                if (ValidateItem(item))
                {
                    items.Add(item);
                }
            }
        }

        public static bool HasItem(string itemId)
        {
            return GetItem(itemId) != null;
        }

        /// <summary>
        /// The count is the first matching instance's RemainingUses. A missing item, or one without
        /// a use count, gives 0.
        /// </summary>
        public static int ItemCount(string itemId)
        {
            ItemInstance item = GetItem(itemId);

            if (item == null)
            {
                return 0;
            }

            if (item.RemainingUses.HasValue)
            {
                return item.RemainingUses.Value;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// The argument is ignored, so every item id gets the same limit of 3.
        /// </summary>
        public static int MaxItemsPerSession(string itemId)
        {
            return 3;
        }

        /// <summary>
        /// Sends a request to consume one use and updates the local cache at once, without waiting
        /// for the server. The return value only says that a matching item was found and the
        /// request was sent.
        /// </summary>
        public static bool ConsumeItem(string itemId)
        {
            ItemInstance item = GetItem(itemId);

            if (item == null)
            {
                return false;
            }

            ConsumeItemRequest request = new ConsumeItemRequest();
            request.ItemInstanceId = item.ItemInstanceId;
            request.ConsumeCount = 1;

            // The success handler is empty because the cache is adjusted right after the call
            // below; failures go to the shared error handler.
            Action<ConsumeItemResult> rrr = delegate (ConsumeItemResult result)
            {

            };
            Action<PlayFabError> lll = delegate (PlayFabError error) { PlayFabErrorCtrl.onError(error); };
            PlayFabClientAPI.ConsumeItem(request, rrr, lll);

            // Example: an item with 3 remaining uses stays cached with 2, while one with 1 is
            // removed, so HasItem then returns false.
            if (item.RemainingUses.Value > 1)
            {
                item.RemainingUses -= 1;
            }
            else
            {
                items.Remove(item);
            }

            return true;
        }

        /// <summary>
        /// Only items whose ItemClass is exactly "ConsumItem" are cached; the comparison is
        /// case-sensitive.
        /// </summary>
        private static bool ValidateItem(ItemInstance item)
        {
            if (item == null)
            {
                return false;
            }

            if (item.ItemClass != "ConsumItem")
            {
                return false;
            }

            return true;
        }

        private static List<ItemInstance> items = new List<ItemInstance>();
    }
}

namespace SolleTia.BackEnd.Inventory
{
    /// <summary>
    /// Static cache of the player's guns, keyed by ItemInstanceId and built from the inventory
    /// snapshot by SplitGuns.
    /// </summary>
    public class PlayFabInventoryGuns
    {
        /// <summary>
        /// Pairs a gun with the perk names, as strings, that it lost.
        /// </summary>
        public struct ChangedGun
        {
            public PlayFabGunData gun;
            public List<string> lostPerks;
        }

        /// <summary>
        /// Returns a new list, so adding or removing entries in it does not change the cache.
        /// </summary>
        public static List<PlayFabGunData> GetGuns()
        {
            return new List<PlayFabGunData>(guns.Values);
        }

        public static string[] AllPlayerGunClasses
        {
            get
            {
                return guns.Values.Select(gun => (gun.ItemId)).ToArray();
            }
        }

        public static List<string> GetGunIds()
        {
            return new List<string>(guns.Keys);
        }

        /// <summary>
        /// Scans the cached guns for one whose PlayFabGunData.InstanceId equals uniqueId and
        /// returns the dictionary key it is stored under. With no match it returns an empty string,
        /// which SellGun treats as not found.
        /// </summary>
        public static string GetInstanceIdByUniqueId(string uniqueId)
        {
            foreach (var gun in guns)
            {
                if(gun.Value.InstanceId == uniqueId)
                {
                    return gun.Key;
                }
            }
            return "";
        }

        public static int CountOfGuns
        {
            get
            {
                return guns.Count;
            }
        }

        /// <summary>
        /// Rebuilds the dictionary from the snapshot; if an instance id repeats, the last item with
        /// that id is the one kept.
        /// </summary>
        public static void SplitGuns(List<ItemInstance> inventorySnapshot)
        {
            guns.Clear();

            foreach (ItemInstance item in inventorySnapshot)
            {
                if (ValidateGun(item))
                {
                    guns[item.ItemInstanceId] = new PlayFabGunData(item);
                }
            }
        }

        public static bool ContainsGun(string itemInstanceId)
        {
            return guns.ContainsKey(itemInstanceId);
        }

        /// <summary>
        /// An unknown id is logged as an error and gives default(PlayFabGunData) rather than
        /// throwing.
        /// </summary>
        public static PlayFabGunData GetGun(string itemInstanceId)
        {
            if(guns.ContainsKey(itemInstanceId))
            {
                return guns[itemInstanceId];
            }
            Debug.LogError("Getting unnown GUN: " + itemInstanceId);
            return default(PlayFabGunData);
        }

        /// <summary>
        /// Checks membership first, so an unknown id returns an empty string without the error log
        /// that GetGun would write. A known gun without a GunConfig gives null.
        /// </summary>
        public static string GetGunId(string itemInstanceId)
        {
            if(ContainsGun(itemInstanceId))
            {
                return GetGun(itemInstanceId).GunConfig?.PlayFabId;
            }
            return "";
        }

        /// <summary>
        /// Maps a catalog ItemId to the instance id of the first cached gun that has it. A miss is
        /// logged and gives an empty string.
        /// </summary>
        public static string GetGunInstanceId(string itemId)
        {
            foreach (PlayFabGunData playFabGunData in guns.Values)
            {
                if (playFabGunData.ItemId == itemId)
                {
                    return playFabGunData.InstanceId;
                }
            }

            Debug.LogError("Can'tconvert to instance id, for: " + itemId);

            return "";
        }

        /// <summary>
        /// Same search as GetGunInstanceId but returns the gun data, and a miss gives
        /// default(PlayFabGunData) without logging.
        /// </summary>
        public static PlayFabGunData GetGunModelByPrototype(string itemId)
        {
            foreach (PlayFabGunData playFabGunData in guns.Values)
            {
                if (playFabGunData.ItemId == itemId)
                {
                    return playFabGunData;
                }
            }

            return default(PlayFabGunData);
        }

        public static bool ContainsPrototype(string itemId)
        {
            foreach (PlayFabGunData playFabGunData in guns.Values)
            {
                if (playFabGunData.ItemId == itemId)
                {
                    return true;
                }
            }
            return false;
        }

        public delegate void CalibrateCallBack(bool result, PlayFabGunData newGunItem);
        /// <summary>
        /// Asks CloudScript to calibrate a gun. On success the callback receives a new
        /// PlayFabGunData built from the returned CalibrateGunData; the cached gun is not replaced
        /// here.
        /// </summary>
        public static void CalibratetGun(string gunItemInstanceId, CalibrateCallBack callBack)
        {
            ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
            request.FunctionName = "calibrateGun";
            request.FunctionParameter = new
            {
                gun = gunItemInstanceId
            };

            Action<ExecuteCloudScriptResult> rfrgrg = delegate (ExecuteCloudScriptResult result)
            {
                var json = result.FunctionResult as PlayFab.Json.JsonObject;
                // Success needs both a status of "OK" and a CalibrateGunData entry. Anything else,
                // including a result that is not a JSON object, reports false.
                if (json != null && json.ContainsKey("status") && (json["status"] as string) == "OK"
                    && json.ContainsKey("CalibrateGunData"))
                {
                    // Analytics records the spend as a negative amount: with a calibration price
                    // of 150, the event carries -150.
                    var balans = -GetCalibrationPrice();
                    var itemID = GetGun(gunItemInstanceId);
                    var playFabId = itemID.GunConfig?.PlayFabId;
                    Core.Metrica.Metrica.ReportEventSoftCurrency(balans, playFabId, Core.Metrica.Metrica.CurrencyCategory.CALIBRATE, new string[] { "Calibrate/Base" });

                    var currentGunData = GetGun(gunItemInstanceId);
                    var calibratedGun = PlayFabGunData.CreateCalibrateGun(gunItemInstanceId, currentGunData.ItemId, 
                        json["CalibrateGunData"] as PlayFab.Json.JsonObject);

                    if (json.ContainsKey("Improved"))
                    {
                        Debug.Log("Gun improved: " + json["Improved"]);
                    }

                    callBack?.Invoke(true, calibratedGun);
                    
                    PlayFabUserInfoCtrl.UpdateUserInfo(null, true, false, false, false, false, false, false);
                }
                else
                {
                    Debug.LogError("CalibratetGun error no OK: " + result.FunctionResult + " #eror:" + result.Error);
                    callBack?.Invoke(false, default(PlayFabGunData));
                }
            };
            // A failed request reports false to the caller first and then goes to the shared error
            // handler.
            Action<PlayFabError> lll = delegate (PlayFabError error)
            {
                callBack?.Invoke(false, default(PlayFabGunData));
                PlayFabErrorCtrl.onError(error);
            };

            PlayFabClientAPI.ExecuteCloudScript(request, rfrgrg, lll);
        }

        /// <summary>
        /// Commits a calibration on the server. Only a status of "OK" counts as success, and no
        /// local cache is changed.
        /// </summary>
        public static void ApplyCalibrateGun(string gunItemInstanceId, System.Action<bool> callBack)
        {
            ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
            request.FunctionName = "applyCalibrateGun";
            request.FunctionParameter = new
            {
                gun = gunItemInstanceId
            };

            Action<ExecuteCloudScriptResult> rfrgrg = delegate (ExecuteCloudScriptResult result)
            {
                var json = result.FunctionResult as PlayFab.Json.JsonObject;
                if (json != null && json.ContainsKey("status") && (json["status"] as string) == "OK")
                {
                    callBack?.Invoke(true);
                }
                else
                {
                    Debug.LogError("CalibratetGun error no OK: " + result.FunctionResult + " #eror:" + result.Error);
                    callBack?.Invoke(false);
                }
            };
            Action<PlayFabError> lll = delegate (PlayFabError error)
            {
                callBack?.Invoke(false);
                PlayFabErrorCtrl.onError(error);
            };

            PlayFabClientAPI.ExecuteCloudScript(request, rfrgrg, lll);
        }

        /// <summary>
        /// Sells a gun identified by its PlayFabGunData.InstanceId. callBack is invoked without a
        /// null check, so callers must pass one.
        /// </summary>
        public static void SellGun(string uniqueId, Action<bool> callBack)
        {
            var itemInstanceId = GetInstanceIdByUniqueId(uniqueId);

            if(string.IsNullOrEmpty(itemInstanceId))
            {
                Debug.LogError("Can't find gun item! " + uniqueId);
                callBack.Invoke(false);

                return;
            }

            ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
            request.FunctionName = "sellItem";
            request.FunctionParameter = new
            {
                itemInstance = itemInstanceId
            };

            // Any CloudScript call that completes counts as a sale; the returned value is only
            // logged.
            Action<ExecuteCloudScriptResult> rfrgrg = delegate (ExecuteCloudScriptResult result)
            {
                callBack.Invoke(true);
                Debug.Log("sell return value: " + result.FunctionResult);
            };
            Action<PlayFabError> lll = delegate (PlayFabError error)
            {
                PlayFabErrorCtrl.onError(error);
                callBack.Invoke(false);
            };

            PlayFabClientAPI.ExecuteCloudScript(request, rfrgrg, lll);
        }

        /// <summary>
        /// A gun is cached only if its class is "Gun" and GunManager has its prototype. If its
        /// entry in catalog "5" has a non-empty MinVersion, the running game must also pass
        /// ValidateGameVersion for that value.
        /// </summary>
        private static bool ValidateGun(ItemInstance gunItem)
        {
            if (gunItem == null)
            {
                return false;
            }

            if (gunItem.ItemClass != "Gun")
            {
                return false;
            }

            if (!GunManager.ContainsGun(gunItem.ItemId))
            {
                Debug.LogError("Missed Gun Prototype: " + gunItem.ItemId
                    +  " - Maybe their playfab item removed or renamed??");

                return false;
            }

            var catalogItem = PlayFabCatalogsCtrl.GetCatalogItem("5", gunItem.ItemId);
            var customData = catalogItem.GetCustomData();
            if (customData != null && customData.ContainsKey("MinVersion"))
            {
                var minVersion = customData["MinVersion"] as string;
                if (!string.IsNullOrEmpty(minVersion) && !UnityHelpers.PlayfabExtensions.ValidateGameVersion(minVersion))
                {
                    Core.Debug.LogPlayFab("Skip gun by version: " + gunItem.ItemId);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Reads GunOptions.calibrateOptions.price from title data. Missing GunOptions returns 201,
        /// and any other failure while reading or converting is logged and also returns 201.
        /// </summary>
        public static int GetCalibrationPrice()
        {
            try
            {
                var gunOptions = PlayFabTitleDataCtrl.GetTitleDataValue<PlayFab.Json.JsonObject>("GunOptions");
                if(gunOptions == null)
                {
                    return 201;
                }

                var calibrateOptions = gunOptions["calibrateOptions"] as PlayFab.Json.JsonObject;
                var result = Convert.ToInt32(calibrateOptions["price"]);
                return result;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return 201;
            }
        }

        private static Dictionary<string, PlayFabGunData> guns = new Dictionary<string, PlayFabGunData>();
        public static List<ChangedGun> gunLosingPerks = new List<ChangedGun>();
    }
}

namespace SolleTia.BackEnd.Inventory
{
    /// <summary>
    /// Converts every inventory item whose catalog class is "guns" through the convertGun
    /// CloudScript, living on its own GameObject so that it can drive a coroutine.
    /// </summary>
    public class PlayFabInventoryGunsConverter : MonoBehaviour
    {
        protected delegate void ConvertCallBack(bool result, string itemInstanceId);
        /// <summary>
        /// The one shared converter. Once it is destroyed it compares equal to null under Unity's
        /// object equality, so ConvertGuns builds a new one on the next call.
        /// </summary>
        protected static PlayFabInventoryGunsConverter _gunConverter;
        protected static Coroutine _gunConverterCoroutine;

        protected Action<bool> _callBack;

        public static bool HasGunsToConvert()
        {
            foreach (ItemInstance item in PlayFabInventoryCtrl.InventorySnapshot)
            {
                if (IsGunToConvert(item))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Looks the item up in its own catalog version. Items missing from the catalog are never
        /// converted, and the class comparison is case-sensitive.
        /// </summary>
        public static bool IsGunToConvert(ItemInstance item)
        {
            if (item == null)
            {
                return false;
            }

            CatalogItem catalogItem = PlayFabCatalogsCtrl.GetCatalogItem(item.CatalogVersion, item.ItemId);

            if (catalogItem == null)
            {
                return false;
            }

            if(catalogItem.ItemClass == "guns")
            {
                return true;
            }

            return false;
        }

        protected List<string> itemsForConvert = new List<string>();
        protected List<string> itemsCurrentConverting = new List<string>();

        /// <summary>
        /// Creates the converter on first use, or again after it was destroyed, and starts a run. A
        /// call made while a run is active ends that run first.
        /// </summary>
        public static void ConvertGuns(Action<bool> callBack)
        {
            if (_gunConverter == null)
            {
                _gunConverter = new GameObject("gunsConverter", typeof(PlayFabInventoryGunsConverter)).GetComponent<PlayFabInventoryGunsConverter>();
            }

            _gunConverter.StartConverting(callBack);
        }

        public void StartConverting(Action<bool> callBack)
        {
            // Ends any earlier run, reporting false to its callback, before storing the new
            // callback.
            StopConverting(false);

            _callBack = callBack;

            StartCoroutine(GunConvertingCoroutine());

            // Keeps the converter alive across scene loads until the coroutine destroys it.
            GameObject.DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Fires the stored callback at most once per run, since it is cleared straight after, and
        /// then stops the coroutine.
        /// </summary>
        protected void StopConverting(bool result)
        {
            if (_callBack != null)
            {
                _callBack.Invoke(result);
            }

            _callBack = null;

            StopAllCoroutines();
        }

        /// <summary>
        /// Collects the ids to convert from the current snapshot. With none, it reports success and
        /// destroys itself without sending any request.
        /// </summary>
        private IEnumerator GunConvertingCoroutine()
        {
            itemsForConvert.Clear();

            foreach (ItemInstance item in PlayFabInventoryCtrl.InventorySnapshot)
            {
                if (IsGunToConvert(item))
                {
                    itemsForConvert.Add(item.ItemInstanceId);
                }
            }

            if (itemsForConvert.Count <= 0)
            {
                StopConverting(true);
                Destroy(gameObject);
                yield break;
            }

            // Each pass waits one frame and starts at most one request while fewer than two are in
            // flight. Example with three items: frame 1 starts A, frame 2 starts B, and C waits
            // until A or B reports back.
            while (itemsForConvert.Count > 0 || itemsCurrentConverting.Count > 0)
            {
                yield return null;

                if (itemsCurrentConverting.Count < 2 && itemsForConvert.Count > 0)
                {
                    string itemInstanceIdToConvert = itemsForConvert[0];
                    itemsForConvert.RemoveAt(0);
                    itemsCurrentConverting.Add(itemInstanceIdToConvert);

                    ConvertItem(itemInstanceIdToConvert, OnConverted);
                }
            }

            // Reached once every request has succeeded: report success, then refresh inventory and
            // user info so the caches pick up the converted items.
            StopConverting(true);

            PlayFabInventoryCtrl.UpdateInventory(null);
            PlayFabUserInfoCtrl.UpdateUserInfo(null, true, true, false, false, false, false, false);

            Destroy(gameObject);
        }

        /// <summary>
        /// A failed conversion, or a reply for an id that is not in flight, aborts the whole run
        /// with false and destroys the converter. Items not yet sent are left as they were.
        /// </summary>
        protected void OnConverted(bool result, string itemInstanceId)
        {
            if (!result || !itemsCurrentConverting.Contains(itemInstanceId))
            {
                StopConverting(false);
                Destroy(gameObject);
                return;
            }

            itemsCurrentConverting.Remove(itemInstanceId);
        }

        protected static void ConvertItem(string itemInstanceId, ConvertCallBack callBack)
        {
            ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
            request.FunctionName = "convertGun";
            request.FunctionParameter = new
            {
                itemInstance = itemInstanceId
            };

            // A completed CloudScript call counts as success even when the result carries an
            // Error; that error is only logged.
            Action<ExecuteCloudScriptResult> rfrgrg = delegate (ExecuteCloudScriptResult result)
            {
                if (callBack != null)
                {
                    callBack.Invoke(true, itemInstanceId);
                }

                if (result.Error != null)
                {
                    Debug.LogError(result.Error.Message + " \n " + result.Error.StackTrace);
                }

                Debug.Log("Convert gun (" + itemInstanceId + ") return value: " + result.FunctionResult);
            };
            // A failed request reports false for this id first and then goes to the shared error
            // handler.
            Action<PlayFabError> lll = delegate (PlayFabError error)
            {
                if (callBack != null)
                {
                    callBack.Invoke(false, itemInstanceId);
                }

                PlayFabErrorCtrl.onError(error);
            };
            PlayFabClientAPI.ExecuteCloudScript(request, rfrgrg, lll);
        }
    }
}
