/*
 * Client-side chest management on PlayFab. It calls cloud script functions to list, buy, open and
 * fast-open chest containers, to open token chests and to grant a timed free chest. It keeps a
 * static cache of ChestContainerInfo built by joining the server's container list with chest-class
 * inventory items and catalog custom data; each server entry is a list of strings whose [0] is the
 * container instance id and whose [1] is the opening start time in epoch milliseconds. Results
 * reach callers through per-call callbacks and the shared onChestsUpdate action. A MonoBehaviour
 * coroutine polls the time-chest state every 600 seconds while logged in, and restarts whenever
 * basic data finishes loading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PlayFab;
using PlayFab.ClientModels;
using Core;
using Tutorial.DynamicTutorial;
using Core.Metrica;
using Core.ClientMigration.Math;
using Newtonsoft.Json;
using UI.UGUI;
using Debug = Core.Debug;

namespace SolleTia.BackEnd {
    /// <summary>
    /// All chest state and every public operation here is static, so the component instance is
    /// needed only to run the polling coroutine and to hook the load event.
    /// </summary>
    public class PlayFabChestsCtrl : UnityEngine.MonoBehaviour {

        // Constants

        public const string TIME_CHEST_ID = "Chest-Timer";
        public const string EMPTY_CHEST_ID = "Chest-Empty";
        public const string LOCKED_CHEST_ID = "Chest-Locked";

        /// <summary>
        /// Key used both in the cloud script results and inside the parsed time-chest object, where
        /// ParseTimeChest reads it as an epoch-millisecond timestamp.
        /// </summary>
        public const string USERDATA_NEXT_TIME_CHEST = "NextTimeChest";
        public const string USERDATA_CHEST_SLOT = "ChestSlot-";
        public const string CUSTOM_DATA_CODE_CHEST_TOKENS_LIST = "ChestTokens";
        /// <summary>
        /// ChestLimit picks this value for users with premium and CHEST_LIMIT_DEFAULT otherwise;
        /// ChestLimitForUI also picks it when more than CHEST_LIMIT_DEFAULT containers are cached.
        /// </summary>
        public static int CHEST_LIMIT_PREMIUM = 3;
        public static int CHEST_LIMIT_DEFAULT = 7;
        /// <summary>
        /// Custom-data keys of a chest catalog item, read by CreateChestContainerInfo; each one
        /// falls back to 0 when it is absent.
        /// </summary>
        public static string CHEST_CONTAINER_FAST_OPEN_COST_KEY = "FastOpenCost";
        public static string CHEST_CONTAINER_PURCHASE_COST_KEY = "PurchaseCost";
        /// <summary>
        /// Read as seconds, because CreateChestContainerInfo adds it to the start date with
        /// AddSeconds.
        /// </summary>
        public static string CHEST_CONTAINER_OPENING_DURATION_KEY = "OpeningTime";

        /// <summary>
        /// Seconds between time-chest polls, passed to WaitForSeconds, so 600 gives one poll every
        /// ten minutes.
        /// </summary>
        protected const int TIME_CHEST_UPDATE_FREQUENCY = 600;

        // Fields

        protected static List<ChestContainerInfo> chestContainersInfoList = new List<ChestContainerInfo>();
        /// <summary>
        /// Raised with true after the container cache is rebuilt or pruned, and after a time-chest
        /// parse; raised with false when the parameterless UpdateChestContainersInfo fails.
        /// </summary>
        public static Action<bool> onChestsUpdate;
            // Actions

        public delegate void GetChestContainersCallback(bool result, List<List<string>> chestContainersInfoList,
            List<ItemInstance> inventoryItems);

        /// <summary>
        /// chestInfo is the cache entry captured before the request was sent, so it can be null
        /// when the id was not cached.
        /// </summary>
        public delegate void OpenChestCallBack(bool result, List<ItemInstance> items, 
            Metrica.CurrencyCategory commonCategory = Metrica.CurrencyCategory.SHOP,
            ChestContainerInfo chestInfo = null);

        /// <summary>
        /// usesCount carries the server's "count" value and is 0 on every failure path.
        /// </summary>
        public delegate void OpenTokenChestCallBack(bool result, List<ItemInstance> items,
            Metrica.CurrencyCategory commonCategory = Metrica.CurrencyCategory.SHOP, int usesCount = 0);

        // Next time Chest

        public static int TimeChestsCount { get; private set; }

        /// <summary>
        /// Written only by ParseTimeChest. Until the first parse it holds default(DateTime), which
        /// is earlier than any later server time.
        /// </summary>
        protected static DateTime nextTimeChestIn;

        // Chests containers

        public static void UpdateChestContainersInfo()
        {
            // Full rebuild: fetch the server list, then replace the cache with one entry for each
            // listed id that matches a chest-class inventory item.
            GetChestContainersInfo((result, containersInfoList, inventoryItems) => {
                if (result) {
                    // The cache is cleared only on success, so a failed fetch leaves the previous
                    // entries and reports false instead.
                    chestContainersInfoList.Clear();
                    foreach (var containerInfoList in containersInfoList)
                    {
                        // Element [0] of each server entry is the container instance id; entries
                        // with no matching inventory item are dropped without a log.
                        var containerItem = GetContainerItemWithId(inventoryItems, containerInfoList[0]);

                        if (containerItem != null)
                        {
                            try
                            {
                                // May throw on a missing catalog item or a non-numeric or absent
                                // start time; one bad entry is skipped without aborting the rest.
                                var containerInfo = CreateChestContainerInfo(containerItem, containerInfoList);
                                chestContainersInfoList.Add(containerInfo);
                            }
                            catch (Exception e)
                            {
                                Debug.LogErrorPlayFab("GetChestContainersInfo: " + e);
                                ProcessWrongChestItem(containerItem);
                            }
                        }
                    }
                    // Fires once, after all entries are processed, including when every entry was
                    // skipped.
                    onChestsUpdate?.Invoke(true);
                }
                else {
                    onChestsUpdate?.Invoke(false);
                }
            });
        }

        // Dynamic tutorials stuff

        public static bool IsAnyTimeChestReadyForOpen()
        {
            // True when the next free time chest is already due or the server reported stored time
            // chests; for example, a Count of 2 makes it true even while the timer is still
            // running.
            return GetChestOpenDate(PlayFabChestsCtrl.TIME_CHEST_ID) < PlayFabCtrl.ServerTime
                || PlayFabChestsCtrl.TimeChestsCount > 0;
        }

        /// <summary>
        /// Chooses which step of the first-chest tutorial to show, based on time-chest readiness
        /// and on whether the common free chest was already obtained.
        /// </summary>
        public static void RaiseSuitableChestTutorialStep()
        {
            // Returns without doing anything when no tutorial controller exists yet.
            if (DynamicTutorialsController.Instance == null)
            {
                return;
            }

            // Every running tutorial is stopped first, so at most this one step is shown after the
            // call.
            DynamicTutorialsController.Instance.StopAllTutorials();
            
            var tutorial = DynamicTutorialsController.Instance.GetTutorialByType(DynamicTutorialType.OpenFirstChestTutorial);
            // Nothing is raised once the first-chest tutorial is completed.
            if (!tutorial.StateInfo.isCompleted) {
                
                // From the window-selection or free-button step, a ready time chest sends the
                // player to the free chest button and ends the method.
                if (tutorial.StateInfo.currentStepId == DynamicTutorialStepType.SelectChestWindow.ToString()
                    || tutorial.StateInfo.currentStepId == DynamicTutorialStepType.ClickOnFreeChestButton.ToString())
                {
                    if (IsAnyTimeChestReadyForOpen())
                    {
                        DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(DynamicTutorialType.OpenFirstChestTutorial, DynamicTutorialStepType.ClickOnFreeChestButton, false);
                        return;
                    }
                }
                    
                // Otherwise the buy button step is raised, unless the tutorial is already at the
                // return-back step or the common free chest was already obtained.
                if (tutorial.StateInfo.currentStepId != DynamicTutorialStepType.ReturnBackFromChestsButton.ToString()
                    && !PlayFabChestsCtrl.IsFreeChestGetted(ChestType.Chest_All_In_Common))
                {
                    DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(DynamicTutorialType.OpenFirstChestTutorial, DynamicTutorialStepType.ClickOnBuyChestButton, false);
                }
            }
        }

        /// <summary>
        /// Reads the "ConditionsKingdom" entry of read-only user data as a JSON object and checks
        /// for a key equal to the enum name, e.g. Chest_All_In_Common looks for
        /// "Chest_All_In_Common".
        /// </summary>
        public static bool IsFreeChestGetted(ChestType chestType)
        {
            var conditionKingdom = PlayFabUserInfoCtrl.userReadOnlyData;

            // False when user data is not loaded yet or has no ConditionsKingdom entry.
            if (conditionKingdom == null || !conditionKingdom.ContainsKey("ConditionsKingdom")) 
                return false;
            
            bool hasMenuType = PlayFab.Json.JsonWrapper.DeserializeObject<PlayFab.Json.JsonObject>(conditionKingdom["ConditionsKingdom"].Value).ContainsKey(chestType.ToString());

            return hasMenuType;
        }

        /// <summary>
        /// Prune-only update: removes cached entries whose id is missing from the server list, but
        /// adds no new entries and leaves the dates of the remaining ones unchanged.
        /// </summary>
        public static void UpdateChestContainersInfo(List<List<string>> updatedContainersInfo) {
            // Removals are collected first and applied afterwards, because removing from a List
            // while a foreach runs over it throws InvalidOperationException.
            var toRemove = new List<ChestContainerInfo>();
            foreach (var chestContainerInfo in chestContainersInfoList)
            {
                if (!HasContainerInfoWithId(updatedContainersInfo, chestContainerInfo.containerId))
                {
                    toRemove.Add(chestContainerInfo);
                }
            }

            foreach (var chestContainerInfo in toRemove)
            {
                chestContainersInfoList.Remove(chestContainerInfo);
            }

            // Fires even when nothing was removed.
            onChestsUpdate?.Invoke(true);
        }

        // Chests

        public static DateTime GetChestOpenDate(string id) {
            // The time-chest id reads the polled timer, a cached container gives its end of
            // opening, and an unknown id gives the current server time.
            if (id == PlayFabChestsCtrl.TIME_CHEST_ID) {
                return PlayFabChestsCtrl.nextTimeChestIn;
            }
            var containerInfo = ContainerInfoWithId(id);
            if (containerInfo != null)
            {
                return containerInfo.endOpeningDate;
            }
            return PlayFabCtrl.ServerTime;
        }

        /// <summary>
        /// Opens a chest that is ready, through the openChestContainer cloud function.
        /// </summary>
        public static void OpenChest(string chestInstanceId, OpenChestCallBack callBack) {
            // Looked up before the request because the success path prunes the cache with the
            // server's new list; the captured object is what reaches the callback, and it is null
            // when the id was not cached.
            var containerInfo = ContainerInfoWithId(chestInstanceId);
            var request = new ExecuteCloudScriptRequest {
                FunctionName = "openChestContainer",
                SpecificRevision = 847,
                FunctionParameter = new {
                    chestInstanceId
                }
            };
            // Any exception while reading the result, such as a null FunctionResult, a missing key
            // or bad JSON, is turned into a failed callback.
            Action<ExecuteCloudScriptResult> resultCallback = result => {
                try {
                    var JsonResult = result.FunctionResult as PlayFab.Json.JsonObject;
                    if (JsonResult["status"] as string == "OK") {
                        // The granted items value is converted to a string and deserialized again,
                        // to get typed ItemInstance objects.
                        var itemsList = PlayFab.Json.JsonWrapper.DeserializeObject<List<ItemInstance>>(Convert.ToString(JsonResult["grantedItemsInfo"]));
                        foreach (var item in itemsList)
                        {
                            // Each granted GunPerk instance is marked as a new upgrade in the
                            // armory panel.
                            if (item.ItemClass == "GunPerk")
                            {
                                ArmoryPanel.SetNewUpgrade(item.ItemInstanceId);
                            }
                        }

                        // chestContainersList arrives as a JSON string of string lists, the same
                        // shape GetChestContainersInfo returns.
                        var chestContainerInfoList =
                            PlayFab.Json.JsonWrapper.DeserializeObject<List<List<string>>>(
                                JsonResult["chestContainersList"] as string);
                        UpdateChestContainersInfo(chestContainerInfoList);
                        // The prune above has already raised onChestsUpdate, so listeners of that
                        // action run before this callback.
                        callBack?.Invoke(true, itemsList, Metrica.CurrencyCategory.SHOP, containerInfo);
                    }
                    else {
                        // A non-OK status is reported as a failure and the raw function result is
                        // logged.
                        callBack?.Invoke(false, null);
                        Debug.LogErrorPlayFab(result.FunctionResult);
                    }
                }
                catch (Exception) {
                    callBack?.Invoke(false, null);
                    Debug.LogErrorPlayFab("OpenChest parse: error - " + result.Error.Error + ", error message - " + result.Error.Message + ", error stacktrace - " + result.Error.StackTrace);
                    if (result.Logs != null)
                    {
                        foreach (var log in result.Logs)
                        {
                            Debug.LogErrorPlayFab("-----log -" + log.Message + ", details = " + log.Data);
                        }
                    }
                }
            };
            // Transport or API errors report failure to the caller and then go to the shared error
            // handler and the user notification.
            Action<PlayFabError> onError = error => {
                callBack?.Invoke(false, null);
                PlayFabErrorCtrl.onError(error);
                PlayFabErrorCtrl.TryShowErrorNotification(error);
					};

					// The request is asynchronous; this method returns before either callback
					// runs.
					PlayFabClientAPI.ExecuteCloudScript(request, resultCallback, onError);
				}

        /// <summary>
        /// Opens chests by type through openTokensChests. It does not read or change the container
        /// cache, so onChestsUpdate is not raised.
        /// </summary>
        public static void OpenTokenChest(string chestTypeId, OpenTokenChestCallBack callBack)
        {
            var request = new ExecuteCloudScriptRequest
            {
                FunctionName = "openTokensChests",
                SpecificRevision = 847,
                FunctionParameter = new
                {
                    chestTypeId
                }
            };
            Action<ExecuteCloudScriptResult> resultCallback = result => {
                try {
                    var JsonResult = result.FunctionResult as PlayFab.Json.JsonObject;
                    if (JsonResult["status"] as string == "OK")
                    {
                        var itemsList = PlayFab.Json.JsonWrapper.DeserializeObject<List<ItemInstance>>(Convert.ToString(JsonResult["grantedItemsInfo"]));
                        
                        foreach (var item in itemsList)
                        {
                            if (item.ItemClass == "GunPerk")
                            {
                                ArmoryPanel.SetNewUpgrade(item.ItemInstanceId);
                            }
                        }

                        // "count" is parsed through its string form; a missing or non-integer
                        // value throws and falls into the failure path.
                        var usesCount = int.Parse(JsonResult["count"].ToString());
                        callBack?.Invoke(true, itemsList, Metrica.CurrencyCategory.SHOP, usesCount);
                    }
                    else
                    {
                        // Every failure path passes the SHOP category and a count of 0.
                        callBack?.Invoke(false, null, Metrica.CurrencyCategory.SHOP, 0);
                        Debug.LogErrorPlayFab(result.FunctionResult);
                    }
                }
                catch (Exception)
                {
                    callBack?.Invoke(false, null, Metrica.CurrencyCategory.SHOP, 0);
                    Debug.LogErrorPlayFab("OpenChest parse: error - " + result.Error.Error + ", error message - " + result.Error.Message + ", error stacktrace - " + result.Error.StackTrace);
                }
            };
            Action<PlayFabError> onError = error => {
                callBack?.Invoke(false, null, Metrica.CurrencyCategory.SHOP, 0);
                PlayFabErrorCtrl.onError(error);
                PlayFabErrorCtrl.TryShowErrorNotification(error);
            };

            PlayFabClientAPI.ExecuteCloudScript(request, resultCallback, onError);
        }

        /// <summary>
        /// Regroups granted items so that items already carried by a bundle are not shown twice.
        /// Non-bundle items go straight to the result when their catalog item is non-stackable; all
        /// others go to a stored list with their increment as Uses. Each bundle content id then
        /// takes one Uses from the last stored item with that id. Stored items whose Uses is still
        /// positive are added after the bundles. For example, a stored Gem with increment 5 and a
        /// bundle of three Gems leaves Gem with Uses 2, so both the bundle and the Gem are
        /// returned.
        /// </summary>
        public static List<ItemInstance> RemoveBundleItemsFromList(List<ItemInstance> items)
        {
            try
            {
                List<ItemInstance> resultItems = new List<ItemInstance>();
                List<ItemInstance> bundleItems = new List<ItemInstance>();
                List<ItemWithUses> storedItems = new List<ItemWithUses>();
                foreach (var item in items)
                {
                    // A null BundleContents marks a plain item; any non-null list, even an empty
                    // one, marks a bundle.
                    if (item.BundleContents != null)
                    {
                        bundleItems.Add(item);
                    }
                    else
                    {
                        // An item whose catalog entry cannot be found is handled like a stackable
                        // one.
                        var catalogItem = PlayFabCatalogsCtrl.GetCatalogItem(item.CatalogVersion, item.ItemId);
                        if (catalogItem != null && !catalogItem.IsStackable)
                        {
                            resultItems.Add(item);
                        }
                        else
                        {
                            // A missing increment becomes 0 Uses, and such an item is never added
                            // to the result.
                            storedItems.Add(new ItemWithUses()
                            {
                                Item = item,
                                Uses = item.UsesIncrementedBy ?? 0
                            });
                        }
                    }
                }

                foreach (var bundleItem in bundleItems)
                {
                    foreach (var bundleItemId in bundleItem.BundleContents)
                    {
                        // Scans from the end and stops at the first match that still has Uses, so
                        // each content id consumes at most one use.
                        for (int i = storedItems.Count-1; i >= 0; i--)
                        {
                            if (storedItems[i].Item.ItemId == bundleItemId && storedItems[i].Uses > 0)
                            {
                                storedItems[i].SubstractUses(1);
                                break;
                            }
                        }
                    }

                    // The bundle's remaining uses are derived from its first content item. With
                    // increment 5, three contents, and the stored item's RemainingUses 12,
                    // actualUsesCount is 5 - 3 = 2 and the bundle gets 12 - 2 = 10.
                    if (bundleItem.BundleContents != null && bundleItem.BundleContents.Count > 0)
                    {
                        var gotBonusItemId = bundleItem.BundleContents[0];
                        foreach (var storedItem in storedItems)
                        {
                            // This uses the item's original increment, not the Uses reduced above,
                            // and takes the first matching stored item.
                            if (storedItem.Item.ItemId == gotBonusItemId && storedItem.Item.UsesIncrementedBy.HasValue &&
                                storedItem.Item.UsesIncrementedBy > 0)
                            {
                                var bundleItemsCount = bundleItem.BundleContents.Count;
                                var actualUsesCount = storedItem.Item.UsesIncrementedBy.Value;
                                actualUsesCount = actualUsesCount - bundleItemsCount;
                                bundleItem.RemainingUses = storedItem.Item.RemainingUses - actualUsesCount;
                                break;
                            }
                        }
                    }

                    // Bundles are added after the non-stackable items and before the leftover
                    // stored items, which fixes the output order.
                    resultItems.Add(bundleItem);
                }

                foreach (var item in storedItems)
                {
                    if (item.Uses > 0)
                    {
                        resultItems.Add(item.Item);
                    }
                }

                return resultItems;
            }
            catch (Exception e)
            {
                Debug.LogError("Error while parse items from chest! " + e);
                // On any exception the input list is returned unchanged, so callers always get a
                // list back.
                return items;
            }
        }

        /// <summary>
        /// Pays to finish a container early through fastOpenChestContainer. It fails locally,
        /// without a request, when the container is not cached or the "MO" balance is below the
        /// price.
        /// </summary>
        public static void FastOpenChest(string chestInstanceId, OpenChestCallBack callBack) {
            var containerInfo = ContainerInfoWithId(chestInstanceId);
            if (containerInfo == null) {
                callBack?.Invoke(false, null);
                return;
            }

            // The price follows the remaining time. A result of 0, which comes back for a
            // container that is ready, falls back to the catalog fast-open cost.
            int actualPrice = GetChestActualPrice(containerInfo.containerId);
            if (actualPrice == 0) {
                actualPrice = containerInfo.fastOpenCost;
            }

            // Only a local balance check; the server call is what actually charges the currency.
            if (PlayFabUserInfoCtrl.GetCurrency("MO") < actualPrice) {
                callBack?.Invoke(false, null);
                return;
            }

            var request = new ExecuteCloudScriptRequest {
                FunctionName = "fastOpenChestContainer",
                SpecificRevision = 847,
                FunctionParameter = new {
                    chestInstanceId
                }
            };
            Action<ExecuteCloudScriptResult> resultCallback = result => {
                try {
                    var JsonResult = result.FunctionResult as PlayFab.Json.JsonObject;
                    // On success the hard-currency spend is reported as the negated price computed
                    // before the request, then the same item and cache handling as OpenChest
                    // follows.
                    if (JsonResult["status"] as string == "OK") {
                        // Metrica
                        Metrica.ReportEventHardCurrency(-actualPrice, containerInfo.containerCatalogItemId, Metrica.CurrencyCategory.SKIP, "Skip/Timer/Chest");
                        // Update info about chests
                        var itemsList = PlayFab.Json.JsonWrapper.DeserializeObject<List<ItemInstance>>(Convert.ToString(JsonResult["grantedItemsInfo"]));
                        foreach (var item in itemsList)
                        {
                            if (item.ItemClass == "GunPerk")
                            {
                                ArmoryPanel.SetNewUpgrade(item.ItemInstanceId);
                            }
                        }
                        var chestContainerInfoList =
                            PlayFab.Json.JsonWrapper.DeserializeObject<List<List<string>>>(
                                JsonResult["chestContainersList"] as string);
                        UpdateChestContainersInfo(chestContainerInfoList);
                        // The category is passed as SHOP even though the spend was reported under
                        // SKIP.
                        callBack?.Invoke(true, itemsList, Metrica.CurrencyCategory.SHOP, containerInfo);
                    }
                    else {
                        callBack?.Invoke(false, null);
                        Debug.LogErrorPlayFab(result.FunctionResult);
                    }
                }
                catch (Exception) {
                    callBack?.Invoke(false, null);
                    Debug.LogErrorPlayFab("FastOpenChest parse: error - " + result.Error.Error + ", error message - " + result.Error.Message + ", error stacktrace - " + result.Error.StackTrace);
                    if (result.Logs != null)
                    {
                        foreach (var log in result.Logs)
                        {
                            Debug.LogErrorPlayFab("-----log - " + log.Message + ", details = " + log.Data);
                        }
                    }
                }
            };
            Action<PlayFabError> onError = error => {
                callBack?.Invoke(false, null);
                PlayFabErrorCtrl.onError(error);
                PlayFabErrorCtrl.TryShowErrorNotification(error);
					};

					PlayFabClientAPI.ExecuteCloudScript(request, resultCallback, onError);
				}

        /// <summary>
        /// Two-step free chest: grantTimeChest returns a new container instance, which is then
        /// unlocked with a separate API call that reports the granted items.
        /// </summary>
        public static void OpenTimeChest(OpenChestCallBack callBack) {
            var request = new ExecuteCloudScriptRequest {
                FunctionName = "grantTimeChest",
                SpecificRevision = 847
            };
            Action<ExecuteCloudScriptResult> resultCallback = result => {
                try {
                    var JsonResult = result.FunctionResult as PlayFab.Json.JsonObject;
                    if (JsonResult["status"] as string == "OK") {
                        var instanceId = JsonResult["ChestInstanceItemId"] as string;
                        var catalogVersion = JsonResult["ChestCatalog"] as string;

                        // The unlock runs asynchronously; its own callback delivers the items with
                        // the FREEBIE category, so no success callback is made here.
                        UnlockChestContainer(instanceId, catalogVersion, Metrica.CurrencyCategory.FREEBIE, callBack);

                        // The timer data here is nested twice under the same key.
                        // FunctionResult[key] is a JSON string, its object has key again as a JSON
                        // string, and that inner object is what ParseTimeChest reads.
                        ParseTimeChest(PlayFab.Json.PlayFabSimpleJson.DeserializeObject<PlayFab.Json.JsonObject>(PlayFab.Json.PlayFabSimpleJson.DeserializeObject<PlayFab.Json.JsonObject>((result.FunctionResult as PlayFab.Json.JsonObject)[USERDATA_NEXT_TIME_CHEST].ToString())[USERDATA_NEXT_TIME_CHEST].ToString()));
                    }
                    else {
                        // A non-OK status reports failure before any unlock is attempted.
                        callBack?.Invoke(false, null);
                        Debug.LogErrorPlayFab(result.FunctionResult);
                    }
                }
                catch (Exception e) {
                    callBack?.Invoke(false, null);
                    Debug.LogErrorPlayFab("OpenTimeChest parse: " + result.FunctionResult + " || " + e);
                }
					};
            Action<PlayFabError> onError = error => {
                callBack?.Invoke(false, null);
                PlayFabErrorCtrl.onError(error);
                PlayFabErrorCtrl.TryShowErrorNotification(error);
					};
					PlayFabClientAPI.ExecuteCloudScript(request, resultCallback, onError);
				}

        /// <summary>
        /// Unlocks a container with PlayFab's UnlockContainerInstance. The cache entry is looked up
        /// before the call, and is null for containers that were never cached, such as a freshly
        /// granted time chest.
        /// </summary>
        public static void UnlockChestContainer(string containerInstanceId, string catalogVersion, Metrica.CurrencyCategory commonCategory, OpenChestCallBack callBack) {
            var containerInfo = ContainerInfoWithId(containerInstanceId);
            PlayFabClientAPI.UnlockContainerInstance(new UnlockContainerInstanceRequest {
                ContainerItemInstanceId = containerInstanceId,
                CatalogVersion = catalogVersion
            },
                result => {
                    // The callback runs before the drops are logged and before GunPerk items are
                    // flagged in the armory panel. The cache is not updated here.
                    callBack?.Invoke(true, result.GrantedItems, commonCategory, containerInfo);
                    Debug.LogPlayFab("drop from chest: " + containerInstanceId);
                    foreach (var item in result.GrantedItems) {
                        Debug.LogPlayFab("drop: " + item.ItemId + " " + item.UsesIncrementedBy + " of " + item.RemainingUses);
                        if (item.ItemClass == "GunPerk")
                        {
                            ArmoryPanel.SetNewUpgrade(item.ItemInstanceId);
                        }
                    }
                },
                (error) => {
                    callBack?.Invoke(false, null);
                    PlayFabErrorCtrl.onError(error);
                    PlayFabErrorCtrl.TryShowErrorNotification(error);
                }, null, null);
        }

        /// <summary>
        /// Buys a container of the given type through buyChestContainer, sending the enum as its
        /// int value and the transferHardCurrency flag.
        /// </summary>
        public static void BuyChestContainerWithType(ChestType chestContainerType, PlayFabCtrl.CallBackWithPFEeeror callBack, bool transferHardCurrency) {
            var request = new ExecuteCloudScriptRequest {
                FunctionName = "buyChestContainer",
                SpecificRevision = 847,
                FunctionParameter = new {
                    chestType = (int)chestContainerType,
                    transferHardCurrency = transferHardCurrency
                }
            };
            Action<ExecuteCloudScriptResult> resultCallback = result => {
                try {
                    var JsonResult = result.FunctionResult as PlayFab.Json.JsonObject;
                    // On OK the soft-currency spend is reported with the catalog purchase cost of
                    // the type, and the user info refresh is started.
                    if (JsonResult["status"] as string == "OK") {
                        // Metrica
                        Metrica.ReportEventSoftCurrency(-PurchaseCostOfChestWithType(chestContainerType), chestContainerType.ToString(), Metrica.CurrencyCategory.SHOP, "Buy/Chest");
                        // Update info about chests
                        PlayFabUserInfoCtrl.UpdateUserInfo(null);
                        // The list is parsed now but applied only after the inventory refresh, so
                        // the newly bought container item can be matched by id.
                        var chestContainerInfoList = PlayFab.Json.JsonWrapper.DeserializeObject<List<List<string>>>(JsonResult["chestContainersList"] as string);
                        // Same rebuild as the parameterless UpdateChestContainersInfo, but read
                        // from the refreshed InventorySnapshot; the caller's callback runs before
                        // onChestsUpdate.
                        PlayFabInventoryCtrl.UpdateInventory(updateInventoryResult => {
                            chestContainersInfoList.Clear();
                            foreach (var containerInfoList in chestContainerInfoList) {
                                var containerItem = GetContainerItemWithId(PlayFabInventoryCtrl.InventorySnapshot, containerInfoList[0]);

                                if (containerItem != null)
                                {
                                    try
                                    {
                                        var containerInfo = CreateChestContainerInfo(containerItem, containerInfoList);
                                        chestContainersInfoList.Add(containerInfo);
                                    }
                                    catch (Exception e)
                                    {
                                        Debug.LogErrorPlayFab("BuyChestContainerWithType: " + e);
                                        ProcessWrongChestItem(containerItem);
                                    }
                                }
                            }
                            callBack?.Invoke(true, null);
                            onChestsUpdate?.Invoke(true);
                        });
                    }
                    else {
                        callBack?.Invoke(false, null);
                        Debug.LogErrorPlayFab(result.FunctionResult);
                    }
                }
                catch (Exception) {
                    callBack?.Invoke(false, null);
                    Debug.LogErrorPlayFab("BuyChestContainerWithType parse: error - " + result.Error.Error + ", error message - " + result.Error.Message + ", error stacktrace - " + result.Error.StackTrace);
                    if (result.Logs != null)
                    {
                        foreach (var log in result.Logs)
                        {
                            Debug.LogErrorPlayFab("-----log - " + log.Message + ", details = " + log.Data);
                        }
                    }
                }
            };
            // Unlike the open methods, this error path shows no user notification.
            Action<PlayFabError> onError = error => {
                callBack?.Invoke(false, null);
                PlayFabErrorCtrl.onError(error);
            };

            PlayFabClientAPI.ExecuteCloudScript(request, resultCallback, onError);
        }

        /// <summary>
        /// Fetches the raw container list through getChestContainersInfo and hands it over together
        /// with an inventory snapshot, without touching the cache.
        /// </summary>
        public static void GetChestContainersInfo(GetChestContainersCallback callBack) {
            var request = new ExecuteCloudScriptRequest {
                FunctionName = "getChestContainersInfo",
                SpecificRevision = 847
            };
            Action<ExecuteCloudScriptResult> resultCallback = result => {
                try {
                    var JsonResult = result.FunctionResult as PlayFab.Json.JsonObject;
                    string status = JsonResult["status"] as string;
                    // OK_CONVERTED is treated as success, but it requires an inventory refresh
                    // before answering.
                    if (status == "OK" || status == "OK_CONVERTED") {
                        var chestContainerInfoListJson = JsonResult["chestContainersList"] as string;
                        var chestContainerInfoList = PlayFab.Json.JsonWrapper.DeserializeObject<List<List<string>>>(chestContainerInfoListJson);
                        
                        // With a null callback, a successful result is parsed and then dropped.
                        if (callBack != null) {
                            if (status == "OK_CONVERTED") {
                                PlayFabInventoryCtrl.UpdateInventoryWithoutChestContainers(updateInventoryResult => {
                                    // If the inventory refresh fails, the callback gets false and
                                    // a null list, with whatever snapshot is current.
                                    var newChestContainerInfoList = updateInventoryResult ? chestContainerInfoList : null;
                                    callBack.Invoke(updateInventoryResult, newChestContainerInfoList, PlayFabInventoryCtrl.InventorySnapshot);
                                });
                            }
                            else {
                                // Plain OK answers at once with the current InventorySnapshot,
                                // without refreshing it.
                                callBack.Invoke(true, chestContainerInfoList, PlayFabInventoryCtrl.InventorySnapshot);
                            }
                        }
                    }
                    else {
                        callBack?.Invoke(false, null, null);
                        Debug.LogErrorPlayFab(result.FunctionResult);
                    }
                }
                catch (Exception) {
                    callBack?.Invoke(false, null, null);
                    Debug.LogErrorPlayFab("GetChestContainersInfo parse: error - " + result.Error.Error + ", error message - " + result.Error.Message + ", error stacktrace - " + result.Error.StackTrace);
                    if (result.Logs != null)
                    {
                        foreach (var log in result.Logs)
                        {
                            Debug.LogErrorPlayFab("-----log - " + log.Message + ", details = " + log.Data);
                        }
                    }
                }
            };
            Action<PlayFabError> onError = error => {
                callBack?.Invoke(false, null, null);
                PlayFabErrorCtrl.onError(error);
            };

            PlayFabClientAPI.ExecuteCloudScript(request, resultCallback, onError);
        }

        /// <summary>
        /// Builds one cache entry from an inventory item, its catalog custom data and a server
        /// entry. Costs and duration default to 0 when their keys are missing. The start is the
        /// epoch plus entry [1] in milliseconds, so "3600000" means one hour after the epoch; the
        /// end adds OpeningTime seconds, so 7200 puts it two hours after the start.
        /// </summary>
        protected static ChestContainerInfo CreateChestContainerInfo(ItemInstance containerItem,
            List<string> containerInfoList) {
            var chestItemDescription =
                PlayFabCatalogsCtrl.GetCatalogItem(containerItem.CatalogVersion, containerItem.ItemId).GetCustomData();
            var containerInfo = new ChestContainerInfo();
            containerInfo.containerId = containerItem.ItemInstanceId;
            containerInfo.containerCatalogItemId = containerItem.ItemId;
            containerInfo.fastOpenCost = chestItemDescription.ContainsKey(PlayFabChestsCtrl.CHEST_CONTAINER_FAST_OPEN_COST_KEY) ?
                Convert.ToInt32(chestItemDescription[PlayFabChestsCtrl.CHEST_CONTAINER_FAST_OPEN_COST_KEY]) : 0;
            containerInfo.purchaseCost = chestItemDescription.ContainsKey(PlayFabChestsCtrl.CHEST_CONTAINER_PURCHASE_COST_KEY) ?
                Convert.ToInt32(chestItemDescription[PlayFabChestsCtrl.CHEST_CONTAINER_PURCHASE_COST_KEY]) : 0;
            containerInfo.openingDuration = chestItemDescription.ContainsKey(PlayFabChestsCtrl.CHEST_CONTAINER_OPENING_DURATION_KEY) ?
                Convert.ToInt32(chestItemDescription[PlayFabChestsCtrl.CHEST_CONTAINER_OPENING_DURATION_KEY]) : 0;
            // Throws when entry [1] is missing or not numeric; both callers catch this per entry.
            containerInfo.startOpeningDate = new DateTime(1970, 1, 1) +
                TimeSpan.FromMilliseconds(Convert.ToDouble(containerInfoList[1]));
            containerInfo.endOpeningDate = containerInfo.startOpeningDate.AddSeconds(containerInfo.openingDuration);
            return containerInfo;
        }

        /// <summary>
        /// Called for inventory containers whose cache entry could not be built; it writes a log
        /// line.
        /// </summary>
        protected static void ProcessWrongChestItem(ItemInstance item) {
            Debug.LogPlayFab("Sailing wrong chest token!");
        }

        /// <summary>
        /// Linear search over inventory items of class "chest" only. It returns the first match by
        /// instance id, or null.
        /// </summary>
        protected static ItemInstance GetContainerItemWithId(List<ItemInstance> inventoryItems, string containerId) {
            foreach (var item in inventoryItems) {
                if (item.ItemClass == "chest"
                    && item.ItemInstanceId == containerId) {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Linear search of the cache by instance id; it returns null when absent, which several
        /// callers treat as an unknown or non-cached chest.
        /// </summary>
        public static ChestContainerInfo ContainerInfoWithId(string containerId) {
            foreach (var chestInfo in chestContainersInfoList) {
                if (chestInfo.containerId == containerId) {
                    return chestInfo;
                }
            }
            return null;
        }

        /// <summary>
        /// True when any cached container reports that it is opening; an empty cache gives false.
        /// </summary>
        public static bool HasContainerOpeningInProgress() {
            foreach (var chestContainersInfo in chestContainersInfoList) {
                if (chestContainersInfo.IsOpening()) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Differs from ChestLimit only through IsPremiumChestLimitActive. A non-premium user with
        /// 8 cached containers gets 3 here but 7 from ChestLimit.
        /// </summary>
        public static int ChestLimitForUI() {
            return IsPremiumChestLimitActive() ? CHEST_LIMIT_PREMIUM : CHEST_LIMIT_DEFAULT;
        }

        public static int ChestLimit(){
			return PlayFabPremiumCtrl.UserHasPremium() ? CHEST_LIMIT_PREMIUM : CHEST_LIMIT_DEFAULT;
        }

        public static bool IsPremiumChestLimitActive() {
            // The second condition compares the cache size with the default limit of 7.
            return PlayFabPremiumCtrl.UserHasPremium() || (chestContainersInfoList.Count > CHEST_LIMIT_DEFAULT);
        }

        /// <summary>
        /// A closed container is priced on its full opening duration, a ready one costs 0, and one
        /// still opening is priced on the whole seconds left. For example, an end 90.7 seconds
        /// after server time is priced as 90. An unknown id also gives 0.
        /// </summary>
        public static int GetChestActualPrice(string chestContainerId) {
            var chestContainer = ContainerInfoWithId(chestContainerId);
            if (chestContainer != null) {
                if (chestContainer.IsClosed()) {
                    return Core.ClientMigration.Math.SkipsEntitiesMathHelper.CalculateCost(chestContainer.openingDuration);
                }
                if (chestContainer.ReadyForOpen()) {
                    return 0;
                }
                return Core.ClientMigration.Math.SkipsEntitiesMathHelper.CalculateCost(
                    (int)(chestContainer.endOpeningDate - PlayFabCtrl.ServerTime).TotalSeconds);
            }
            return 0;
        }

        public static List<ChestContainerInfo> GetAllContainersInfoList() {
            // Returns the cache list object itself, so changes made by a caller change the shared
            // cache.
            return chestContainersInfoList;
        }

        /// <summary>
        /// Compares element [0] of each entry with the id; an empty inner list throws.
        /// </summary>
        public static bool HasContainerInfoWithId(List<List<string>> containersInfoList, string id) {
            foreach (var containerInfoList in containersInfoList) {
                if (containerInfoList[0] == id) {
                    return true;
                }
            }
            return false;
        }

        public static int PurchaseCostOfChestWithType(ChestType chestType)
        {
            // The catalog item is looked up in the "chests" catalog, under the item id mapped from
            // the type.
            var chestTypeStr = ChestTypeToChestItemId(chestType);
            var chestPriceInfo = PlayFabCatalogsCtrl.GetCatalogItem("chests", chestTypeStr).GetCustomData();
            if (chestPriceInfo != null && chestPriceInfo.ContainsKey(CHEST_CONTAINER_PURCHASE_COST_KEY))
                return Convert.ToInt32(chestPriceInfo[CHEST_CONTAINER_PURCHASE_COST_KEY]);
            // 0 when custom data is null or has no PurchaseCost key.
            return 0;
        }

        /// <summary>
        /// Returns the first virtual-currency price of the chip chest catalog item, whichever
        /// currency is listed first.
        /// </summary>
        public static int PurchaseCostOfChipChest()
        {
            var chipCatalog = PlayFabCatalogsCtrl.GetCatalogItem("chests", "Chest_Shop_Chip");
            if (chipCatalog != null)
            {
                var prices = chipCatalog.VirtualCurrencyPrices;
                List<String> keys = new List<string>(prices.Keys);

                if (keys.Count > 0)
                {
                    return (int) prices[keys[0]];
                }
            }
            // The error is logged and the fixed fallback price is returned when the catalog item
            // is missing or lists no prices.
            Debug.LogErrorPlayFab("Don't find price of chip[ chest!");
            return 500;
        }

        /// <summary>
        /// Maps a chest type to its catalog item id; ChestBasic and any unlisted value map to
        /// "Chest_basic".
        /// </summary>
        public static string ChestTypeToChestItemId(ChestType chestType)
        {
            switch (chestType)
            {
                case ChestType.ChestGold:
                    return "Chest_basic-gold";
                case ChestType.ChestHats:
                    return "Chest_hats";
                case ChestType.ChestSocial:
                    return "Chest_social";
                case ChestType.ChestUpgrades:
                    return "Chest_upgrades";
                case ChestType.ChestWeaponSkins:
                    return "Chest_weaponSkins";
                case ChestType.Chest_All_In_Common:
                    return "Chest_AllIn-Common";
                case ChestType.Chest_All_In_Rare:
                    return "Chest_AllIn-Rare";
                case ChestType.Chest_All_In_Epic:
                    return "Chest_AllIn-Epic";
                case ChestType.Chest_Rare:
                    return "Chest_Rare";
                case ChestType.Chest_Epic:
                    return "Chest_Epic";
                case ChestType.ChestBasic:
                default:
                    return "Chest_basic";
            }
        }

        /// <summary>
        /// Polls updateChests and applies the timer data. Failures are only logged, so the previous
        /// timer and count stay in place.
        /// </summary>
        protected static void UpdateTimeChest() {
            ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest() {
                FunctionName = "updateChests",
                SpecificRevision = 847,
            };
            Action<ExecuteCloudScriptResult> resultCallback = (ExecuteCloudScriptResult result) => {
                try {
                    Debug.LogPlayFab(result.FunctionResult);
                    // Here the data is nested once: FunctionResult[key] is a JSON string, and its
                    // object goes straight to ParseTimeChest.
                    ParseTimeChest(PlayFab.Json.PlayFabSimpleJson.DeserializeObject<PlayFab.Json.JsonObject>(
                        (result.FunctionResult as PlayFab.Json.JsonObject)[USERDATA_NEXT_TIME_CHEST].ToString()));
                }
                catch (Exception e) {
                    Debug.LogErrorPlayFab("UpdateTimeChest parse: " + result.FunctionResult + " || " + e);
                }
            };
            Action<PlayFabError> onError = (PlayFabError error) => {
                PlayFabErrorCtrl.onError(error);
            };

            PlayFabClientAPI.ExecuteCloudScript(request, resultCallback, onError);
        }

        /// <summary>
        /// Expects an object with the next-chest timestamp in epoch milliseconds under
        /// NextTimeChest and an optional Count. A missing key or a null argument throws to the
        /// caller's catch.
        /// </summary>
        protected static void ParseTimeChest(object Results) {
            var JsonResult = Results as PlayFab.Json.JsonObject;

            nextTimeChestIn = (PlayFabUtilities.ToDateTimeFromJavaMilliseconds(Convert.ToInt64(JsonResult[PlayFabChestsCtrl.USERDATA_NEXT_TIME_CHEST])));
            // When Count is absent, the previous TimeChestsCount is kept.
            if (JsonResult.ContainsKey("Count")) {
                TimeChestsCount = int.Parse(JsonResult["Count"].ToString());
            }
            onChestsUpdate?.Invoke(true);
        }

        // MonoBehaviour

        void Awake() {
            // OnEnable is also run after basic data loads, so the poll restarts right away once
            // the player is logged in.
            PlayFabCtrl.onLoadBasic += this.OnEnable;
        }

        void OnDestroy() {
            // Unsubscribes, so the static event holds no reference to a destroyed component.
            PlayFabCtrl.onLoadBasic -= this.OnEnable;
        }

        void OnEnable() {
            // Stops any earlier loop first, because both Unity's OnEnable and the load event start
            // a new one.
            StopAllCoroutines();
            StartCoroutine(this.UpdateCoroutine());
        }

        IEnumerator UpdateCoroutine() {
            // Polls once at start, then after every interval; while logged out the loop keeps
            // running but skips the call.
            if (PlayFabCtrl.IsLogged) {
                UpdateTimeChest();
            }

            while (true) {
                yield return new UnityEngine.WaitForSeconds(TIME_CHEST_UPDATE_FREQUENCY);
                if (PlayFabCtrl.IsLogged) {
                    UpdateTimeChest();
                }
            }
        }
    }
}
