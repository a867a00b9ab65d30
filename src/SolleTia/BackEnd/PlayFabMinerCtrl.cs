/*
 * Keeps the client's view of the player's miners in sync with PlayFab and builds MinerUIInfo
 * objects from catalog and inventory data for the UI. Miner data lives in the static
 * playerMinersData, which is replaced whenever miner JSON arrives, either from the "minersInfo"
 * read-only key or from a CloudScript result, and which is reset on logout. A MonoBehaviour
 * instance hooks the inventory, read-only-data and logout events in Awake. Each frame, outside
 * game states, Update checks the stored refresh time and, once it has passed, calls the
 * refreshAvailableForPurchaseMiner CloudScript. When the inventory's first miner is not activated,
 * GiveOutPartMiner asks CloudScript for a grant and then reloads user info and inventory.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Network.Purchases;
using Network.Purchases.PurchaseManagers;

using UnityEngine;
using UI.UGUI;
using static Core.Client;
using PlayFab;
using PlayFab.ClientModels;

namespace SolleTia.BackEnd
{
    public class PlayFabMinerCtrl : MonoBehaviour
    {
        /// <summary>
        /// Fallback used by GetAvailableForBuyMinerInfo when no active miner id has been received
        /// yet.
        /// </summary>
        private const string DEFAULT_MINER_ID = "Miner11";
        public const string CODE_MINER_BUNDLE_ITEM_CLASS = "minerbundle";
        public const string CODE_MINER_ITEM_CLASS = "Miner";
        /// <summary>
        /// Update sets this before it starts RefreshMinersInfo, and that call's callbacks clear it
        /// when they finish, so Update starts no second request while one is pending.
        /// </summary>
        private static bool refreshRequestInProgress;

        /// <summary>
        /// Never mutated in place: ParseMinersInfo assigns a freshly deserialized object and
        /// OnLogOut assigns a new empty one. Starting with an instance lets code that runs before
        /// the first server response read its fields.
        /// </summary>
        private static MinersPlayerReadonlyData playerMinersData = new MinersPlayerReadonlyData();
        /// <summary>
        /// Raised after each successful parse of miner JSON, from either source.
        /// </summary>
        public static Action OnMinersInfoRefresh;
        public static TimeSpan ServerTimeCorrector { get; private set; }

        public static bool DiscountMiner => playerMinersData?.discount ?? false;
        /// <summary>
        /// Same RefreshTime value that Update compares with server time to decide when to refresh.
        /// </summary>
        public static DateTime DiscountExpiredDate => playerMinersData.RefreshTime;
        public static bool PopupShowed { get; private set; }
        public static event Action OnBuyNewMiner;
        /// <summary>
        /// True once server data has supplied a non-empty active miner id.
        /// </summary>
        public static bool HasMinersInfo => !string.IsNullOrEmpty(playerMinersData?.activeMinerId);

        // Купить майнер 
        public static void BuyMainer(string minerIAP)
        {
            // Only creates a purchase ticket. The outcome arrives through BuyCallBack, which Awake
            // registers for the Miner ticket type.
            SmartPurchasableItemManager.CreateBuyTicket(minerIAP, PurchaseTicket.TicketType.Miner);
        }

        public static void SetPopupShowed()
        {
            // Nothing here ever sets it back to false, so it stays true after a logout.
            PopupShowed = true;
        }
        
        // Проверка что у пользователя есть хоть один активный майнер
        public static bool ActiveMinerExist()
        {
            // Counts every item of class "Miner", whether or not it is activated.
            var activeMinerItems = PlayFabInventoryCtrl.GetItemsByClass(CODE_MINER_ITEM_CLASS);
            return activeMinerItems.Count > 0;
        }
        
        public static MinerUIInfo GetMinerUIInfo(string minerId, MinerViewMode viewMode)
        {
            // Returns null when the catalog lacks the item. The inventory lookup may find nothing,
            // and its result is passed on as it is.
            var catalogItem = PlayFabCatalogsCtrl.GetCatalogItem("5", minerId);
            if (catalogItem == null)
                return null;
            var itemInstance = PlayFabInventoryCtrl.GetItemById(minerId);
            return new MinerUIInfo(catalogItem, viewMode, itemInstance);
        }

        public static void ShowActiveMinerInfo()
        {
            var panel = WindowManager.GetWindow<MinerInfoPanel>();
            // Passes whatever GetActiveMinerInfo returns, including null when the player owns no
            // miner item.
            panel.ShowMinerInfo(GetActiveMinerInfo(),null);
        }

        public static void ShowAvailableForBuyMinerInfo()
        {
            var panel = WindowManager.GetWindow<MinerInfoPanel>();
            panel.ShowMinerInfo(GetAvailableForBuyMinerInfo(), null);
        }

        public static MinerUIInfo GetMinerInfoForPopup()
        {
            // The popup shows the same offer as ShowAvailableForBuyMinerInfo.
            return GetAvailableForBuyMinerInfo();
        }
        
        public static MinerUIInfo GetActiveMinerInfo()
        {
            var activeMinerItems = PlayFabInventoryCtrl.GetItemsByClass(CODE_MINER_ITEM_CLASS);
            MinerUIInfo result = null;
            // The pattern rejects both a null list and an empty one, and returns null in either
            // case.
            if (!(activeMinerItems is { Count: > 0 }))
                return result;

            // Only the first miner item is used. It is looked up in the catalog version stored on
            // that instance.
            result = new MinerUIInfo(PlayFabCatalogsCtrl.GetCatalogItem(activeMinerItems[0].CatalogVersion, activeMinerItems[0].ItemId), MinerViewMode.ViewForActiveMiner, activeMinerItems[0]);
            return result;
        }
        
        public static MinerUIInfo GetAvailableForBuyMinerInfo()
        {
            string minerID = playerMinersData.activeMinerId;
            if (string.IsNullOrEmpty(minerID))
            {
                Core.Debug.Log("Нет инфы по текущему майнеру для продажи. Используем дефолт");
                minerID = DEFAULT_MINER_ID;
            }

            // Built in popup view mode with no inventory instance, then flagged with the current
            // discount.
            MinerUIInfo result = new MinerUIInfo(PlayFabCatalogsCtrl.GetCatalogItem("5", minerID), MinerViewMode.ViewForPopup);
            result.DiscountMiner = DiscountMiner;
            return result;
        }

        public static void GiveOutPartMiner(Action<bool> callback = null)
        {
            // The request names the function and pins the revision, and it sends no parameters.
            var request = new ExecuteCloudScriptRequest()
            {
                FunctionName = "GiveOutPartMiner",
                // IMPORTANT: DO NOT CHANGE THIS!
                // This must  be set to the version that contains the unlocked logic
                SpecificRevision = 847
            }; 
            
            var callSuccess = new Action<ExecuteCloudScriptResult>(result =>
            {
                try
                {
                    // A FunctionResult of any other type gives null here.
                    var jsonResult = result.FunctionResult as PlayFab.Json.JsonObject;

                    // Server-side log lines are echoed to the PlayFab log before the status is
                    // checked.
                    if (result.Logs != null && result.Logs.Count > 0)
                    {
                        foreach (var log in result.Logs)
                        {
                            Core.Debug.LogPlayFab("Miner GiveLog: " + log.Message);
                        }
                    }

                    Action<bool> OnVerifySuccess = delegate (bool res)
                    {
                        callback?.Invoke(res);
                    };


                    // Chains the refreshes in this order: user info, then inventory, then the
                    // caller's callback with the inventory result. The flag passed to this
                    // delegate is ignored.
                    Action<bool> updateInventoryCallback = delegate(bool res)
                    {
                        PlayFabInventoryCtrl.UpdateInventory(OnVerifySuccess);
                    };

                    // Because the comparison is done on strings, a missing key, a non-string value
                    // or a null result all go to the else branch.
                    if ((jsonResult?["status"] as string) == "OK")
                    {
                        Core.Debug.LogPlayFab("Miner, Grant part: OK!");
                        PlayFabUserInfoCtrl.UpdateUserInfo(updateInventoryCallback,true, true);
                    }
                    else
                    {
                        // If jsonResult is null, the indexer here throws, and the catch reports
                        // false to the caller.
                        Core.Debug.LogPlayFab("Miner, Grant result: " + jsonResult["messageValue"]);
                        callback?.Invoke(false);
                    }

                }
                catch (Exception e)
                {
                    Core.Debug.LogErrorPlayFab("Miner, ERROR: " + result.FunctionResult + " || " + e);
                    callback?.Invoke(false);
                }
            });
            
            // API errors go to the shared error handler and report failure to the caller.
            var callError = new Action<PlayFabError>(error =>
            {
                PlayFabErrorCtrl.onError(error);
                callback?.Invoke(false);
            });

            // Execute (CloudScript)
            PlayFabClientAPI.ExecuteCloudScript(request, callSuccess, callError);
        }

        public static void RefreshMinersInfo()
        {
            var request = new ExecuteCloudScriptRequest()
            {
                FunctionName = "refreshAvailableForPurchaseMiner",
                // IMPORTANT: DO NOT CHANGE THIS!
                // This must  be set to the version that contains the unlocked logic
                SpecificRevision = 847
            }; 
            
            var callSuccess = new Action<ExecuteCloudScriptResult>(result =>
            {
                try
                {
                    var jsonResult = result.FunctionResult as PlayFab.Json.JsonObject;
                    string status = jsonResult?["status"] as string;
                  
                    // Miner data is parsed whatever the status, so a non-OK response can still
                    // replace playerMinersData.
                    TryParseMinersDataFromCloudScriptResult(result);
                        
                    // On OK, the flag is cleared only when the user info refresh calls back. The
                    // return skips the clear at the end, so Update keeps waiting until that
                    // refresh has completed.
                    if (status == "OK")
                    {
                        Action<bool> OnUserInfoSuccess = delegate(bool res)
                        {
                            refreshRequestInProgress = false;
                        };

                        PlayFabUserInfoCtrl.UpdateUserInfo(OnUserInfoSuccess,true, true);
                        return;
                    }
                    else
                    {
                        Core.Debug.LogPlayFab("Miner refresh result: " + jsonResult);
                    } 
                    
                   

                }
                catch (Exception e)
                {
                    Core.Debug.LogErrorPlayFab("Miner error: " + result.FunctionResult + " || " + e);
                }
                // Reached for a non-OK status and after an exception.
                refreshRequestInProgress = false;
            });
            
            var callError = new Action<PlayFabError>(error =>
            {
                PlayFabErrorCtrl.onError(error);
                refreshRequestInProgress = false;
            });
            
            // Execute (CloudScript)
            PlayFabClientAPI.ExecuteCloudScript(request, callSuccess, callError);
        }


        [UsedImplicitlyAttribute]
        private void Awake()
        {
            PlayFabInventoryCtrl.onUpdateInventory += OnUpdateInventory;
            PlayFabUserInfoCtrl.onUpdateReadOnlyData += OnUpdateReadOnlyData;
            PlayFabLoginCtrl.onLogOut += OnLogOut;
            
            // Routes the results of miner purchase tickets created by BuyMainer to BuyCallBack.
            SmartPurchasableItemManager.StartPurchaseCoroutine(PurchaseTicket.TicketType.Miner, BuyCallBack);
        }

        private void OnLogOut()
        {
            // Discards the previous account's miner data. The new object is what Update and the
            // offer methods read until fresh data arrives.
            playerMinersData = new MinersPlayerReadonlyData();
        }

        [UsedImplicitlyAttribute]
        private void OnDestroy()
        {
            PlayFabInventoryCtrl.onUpdateInventory -= OnUpdateInventory;
            PlayFabUserInfoCtrl.onUpdateReadOnlyData -= OnUpdateReadOnlyData;
            PlayFabLoginCtrl.onLogOut -= OnLogOut;
            SmartPurchasableItemManager.StopPurchaseCoroutine(PurchaseTicket.TicketType.Miner);
        }

        private void Update()
        {
            if (refreshRequestInProgress)
                return;
            // На всякий случай - запрос только когда не в игре. Запрос и так достаточно быстрый 
            if (StatusManager.IsInFinishGameState || StatusManager.IsInGameState)
                return;
            // A zero refreshTime turns polling off. Otherwise, once PlayFabCtrl.ServerTime passes
            // RefreshTime, the flag is set before the call, so later frames return early.
            if (playerMinersData.refreshTime != 0 && playerMinersData.RefreshTime < PlayFabCtrl.ServerTime)
            {
                refreshRequestInProgress = true;
                RefreshMinersInfo();
            }
        }

        void OnUpdateReadOnlyData()
        {
            // Read-only data without this key leaves the cached miner data unchanged.
            if (PlayFabUserInfoCtrl.userReadOnlyData.ContainsKey("minersInfo"))
            {
                var minerInfoString = PlayFabUserInfoCtrl.userReadOnlyData["minersInfo"].Value;

                if (minerInfoString != null)
                {
                    ParseMinersInfo(minerInfoString);
                }
            }
        }

        private void BuyCallBack(bool result, List<SmartPurchasableItemManager.BuyedItem> items, PlayFabError error)
        {
            // Failures are ignored, and only a successful purchase raises OnBuyNewMiner.
            if (result)
            {
                OnBuyNewMiner?.Invoke();
                return;
            }
        }

        void OnUpdateInventory()
        {
            MinerUIInfo minerInfo = GetActiveMinerInfo();
            if (minerInfo == null)
                return;
            
            // Only an owned miner that is not yet activated leads to a grant request, and no
            // callback is passed.
            if(!minerInfo.IsMinerActivated)
                GiveOutPartMiner();
        }

        static void TryParseMinersDataFromCloudScriptResult(ExecuteCloudScriptResult result)
        {
            if(result == null || result.FunctionResult == null)
                return;
            
            // When called from RefreshMinersInfo, this runs inside its try, so a result of another
            // type ends in that catch.
            var jsonResult = result.FunctionResult as PlayFab.Json.JsonObject;
            
            if (jsonResult.ContainsKey("minersInfo"))
            {
                // The nested value is converted to a string with ToString and then deserialized
                // again by ParseMinersInfo.
                var minerInfo = jsonResult["minersInfo"];
                if (minerInfo != null)
                    ParseMinersInfo(minerInfo.ToString());
            }
        }
        
        static void ParseMinersInfo(string minerInfoString)
        {
            try
            {
                // Subscribers are notified only after deserialization succeeds.
                playerMinersData = PlayFab.Json.PlayFabSimpleJson.DeserializeObject<MinersPlayerReadonlyData>(minerInfoString);
                OnMinersInfoRefresh?.Invoke();
            }
            catch (Exception)
            {
                Core.Debug.LogError("Пришло какое то говно в дате, просим плейфаб поправить");
                // A bad payload triggers a new CloudScript refresh, whose result comes back
                // through this same method. This path does not set refreshRequestInProgress.
                RefreshMinersInfo();
            }
            
        }
        
    }
  
}
