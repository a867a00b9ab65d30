/*
 * Keeps the player's unlockable-item records in step with PlayFab CloudScript and works out each
 * item's unlock state for the interface. Static API methods send CloudScript calls. Each success
 * handler goes through an instance coroutine that spaces out bursts of results before passing them
 * to the matching result callback, which rebuilds or edits the shared static list of player
 * records and the table of running unlock timers. A record whose start date is DateTime.MinValue
 * counts as unlocked, and any other date means it is still unlocking. Each unlocking item with
 * time left gets a one-second countdown coroutine that triggers a full state reload when it ends.
 * Purchase events from the offer and purchasable-item managers add records locally and then
 * reload, and OnPlayerItemsChanged reports the list after these edits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core.Metrica;
using Network.Purchases.PurchaseManagers;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using UI.UGUI;
using UI.UGUI.Offers;
using UnityEngine;

namespace SolleTia.BackEnd
{
    /// <summary>
    /// An instance must exist before any static method that starts a request or a timer runs,
    /// because those methods start their coroutines through Instance.
    /// </summary>
    public class UnlockableItemsManager : MonoBehaviour
    {
        /// <summary>
        /// Shared catalog of item definitions that every lookup by id reads; it is static, so it
        /// outlives any instance of this component.
        /// </summary>
        public static GameplayItemsInfoCache GameplayItems { get; } = new GameplayItemsInfoCache();

        /// <summary>
        /// Used only as the host for coroutines and to stop them; the static methods dereference it
        /// without a null check.
        /// </summary>
        static UnlockableItemsManager Instance;
        /// <summary>
        /// Set just before a start or pay request is sent. It is cleared when the result callback
        /// runs or the call fails, so while it is set, StartUnlockItemWithId and
        /// PayForUnlockItemWithId return without doing anything.
        /// </summary>
        static bool requestInProgress = false;

        public static System.Action<string> onNewItemDelegate;
        public static System.Action<string> onUnlockFinishedDelegate;
        public static System.Action<List<PlayerUnlockItem>> OnPlayerItemsChanged;

        /// <summary>
        /// One record per item the player owns or is unlocking. It is replaced in full on each
        /// state load and edited in place by purchase and unlock handlers.
        /// </summary>
        private static List<PlayerUnlockItem> playerUnlockedItems = new List<PlayerUnlockItem>();
        /// <summary>
        /// Holds only items still counting down, keyed by item id. Entries are removed when their
        /// countdown ends, when the player pays to skip, or on logout.
        /// </summary>
        private static Dictionary<string, PlayerUnlockItemState> playerUnlockingItemStates = new Dictionary<string, PlayerUnlockItemState>();

        /// <summary>
        /// Signature of the state-load handler that ScriptResultCallbackCoroutine calls when no
        /// unlock handler is given.
        /// </summary>
        private delegate void LoadUnlockableItemsScriptResultCallback(ExecuteCloudScriptResult result, string itemId, PlayFabCtrl.CallBackWithError callBack);
        /// <summary>
        /// Signature shared by the start and pay result handlers that ScriptResultCallbackCoroutine
        /// dispatches to.
        /// </summary>
        private delegate void UnlockScriptResultCallback(ExecuteCloudScriptResult result, string itemId, System.Action<bool, string> callBack);
        /// <summary>
        /// Forwards to the cache's event, so subscribers attach to GameplayItems without holding a
        /// reference to it.
        /// </summary>
        public static System.Action<Dictionary<string, GameplayItemInfo>> OnUnlockableItemsDataFilled
        {
            get { return GameplayItems.OnUnlockableItemsDataFilled; }
            set { GameplayItems.OnUnlockableItemsDataFilled = value; }
        }

        /// <summary>
        /// Time of the last handled CloudScript result. Together with scriptResultCounter it
        /// decides how long the next result waits.
        /// </summary>
        DateTime lastScriptResultTime;
        /// <summary>
        /// Starts at -2, so two results can arrive close together before any delay is added.
        /// </summary>
        int scriptResultCounter = -2;
        /// <summary>
        /// Results that arrive within this many seconds of the previous one count as part of a
        /// burst.
        /// </summary>
        const float SCRIPT_OFFSET_SECONDS = 15;
        /// <summary>
        /// Seconds of delay added for each step of scriptResultCounter above zero.
        /// </summary>
        const float WAITING_OFFSET = 8;
        /// <summary>
        /// Once the delay reaches this many seconds, the counter goes back to its start value.
        /// </summary>
        const float MAX_WAITING_TIME = 16;

        private void Awake()
        {
            // A repeated Awake on the live instance must not subscribe to the purchase events a
            // second time.
            if (Instance == this)
            {
                return;
            }

            if (Instance != null)
            {
                // A second copy destroys its GameObject so that only one manager hosts the
                // coroutines.
                Destroy(gameObject);
            }
            else
            {
                Instance = this;
            }

            // Starts the burst window at creation, so the first results within 15 seconds count
            // toward the counter.
            lastScriptResultTime = DateTime.Now;
            // Both purchase events add records locally and then reload from the server. OnDestroy
            // removes these handlers again.
            OffersPurchaseManager.BuyCallBack += OffersPurchaseManagerOnBuyCallBack;
            PurchasableItemsManager.BuyCallBack += PurchasableItemsManagerOnBuyCallBack;

            PlayFabTitleDataCtrl.OnTitleDataKeysUpdated += OnTitleDataKeysUpdated;
        }

        private void OnDestroy()
        {
            OffersPurchaseManager.BuyCallBack -= OffersPurchaseManagerOnBuyCallBack;
            PurchasableItemsManager.BuyCallBack -= PurchasableItemsManagerOnBuyCallBack;

            PlayFabTitleDataCtrl.OnTitleDataKeysUpdated -= OnTitleDataKeysUpdated;

            if (Instance == this)
            {
                Instance = null;
            }
        }

        void Start()
        {
            // Keeps the manager, and the countdown coroutines it hosts, alive across scene loads.
            DontDestroyOnLoad(this.gameObject);
        }

        void OnTitleDataKeysUpdated(Dictionary<string, string> dictionary)
        {
            // Item definitions are reloaded only when the title-data key they come from is among
            // the updated keys.
            if (dictionary.ContainsKey("unlockableItemsInfo"))
            {
                GameplayItems.LoadGameplayItemsData();
            }
        }

		/// <summary>
		/// Bought Character, Reinforcement or Tower items are added locally right away so the
		/// interface updates, then a reload syncs with the server. result is not checked here.
		/// </summary>
		void PurchasableItemsManagerOnBuyCallBack(bool result, string itemId)
        {
            GameplayItemInfo item = GameplayItems.GetGameplayItemInfo(itemId);
            if (item != null && (item.itemType == GameplayItemType.Character || item.itemType == GameplayItemType.Reinforcement || item.itemType == GameplayItemType.Tower))
            {
                // Skip pay for unlock
                PlayerUnlockItem playerItem = new PlayerUnlockItem();
                playerItem.itemId = item.itemId;

                // The new record's start date is not set here, and the reload that follows
                // replaces the whole list with server data.
                playerUnlockedItems.Add(playerItem);
                LoadStateRequest();
            }
        }

        /// <summary>
        /// Runs only for successful offer purchases. It adds a local record for every Character,
        /// Reinforcement or Tower id found in the offer's items.
        /// </summary>
        void OffersPurchaseManagerOnBuyCallBack(bool result, OfferUIInfo offerUiInfo, PlayFabError error)
        {
            if (result)
            {
                var found = false;
                foreach (string item in offerUiInfo.Items)
                {
                    // An offer item string can hold several ids joined by ':'. Each part is looked
                    // up on its own, so "a:b" is checked as "a" and then "b".
                    var itemIds = item.Split(':');

                    foreach (var itemId in itemIds)
                    {
                        var itemInfo = GameplayItems.GetGameplayItemInfo(itemId);
                        if (itemInfo != null && (itemInfo.itemType == GameplayItemType.Character || itemInfo.itemType == GameplayItemType.Reinforcement ||
                            itemInfo.itemType == GameplayItemType.Tower))
                        {
                            found = true;
                            PlayerUnlockItem playerItem = new PlayerUnlockItem();
                            playerItem.itemId = itemInfo.itemId;
                            playerUnlockedItems.Add(playerItem);
                        }
                    }


                }
                // The reload runs only when at least one matching item was added, so offers
                // holding only other item types cause no server call.
                if (found)
                    LoadStateRequest();
            }
        }

        /// <summary>
        /// Listeners first see the locally edited list. The server reload then rebuilds the list
        /// and notifies them again.
        /// </summary>
        void LoadStateRequest()
        {
            OnPlayerItemsChanged?.Invoke(playerUnlockedItems);
            LoadPlayerUnlockableItemsState();
        }


        #region UNLOCKABLE ITEMS API

        /// <summary>
        /// Just passes the type through to the IsUnlockableType extension.
        /// </summary>
        public static bool IsUnlockableItemType(GameplayItemType type)
        {
            return type.IsUnlockableType();
        }

        /// <summary>
        /// Counts only items with a countdown still running. Items whose time has already passed
        /// are never added to the table.
        /// </summary>
        public static int CurrentlyUnlockingItemsCount()
        {
            return playerUnlockingItemStates.Keys.Count;
        }

		public static bool IsUnlockableItemWithId(string itemId)
        {
            return GameplayItemInfoWithId(itemId) != null;
        }

        public static int RequiredLevelForUnlockableItemWithId(string itemId)
        {
            var gameplayItemInfo = GameplayItemInfoWithId(itemId);
            // Returns 0 both for an item that needs no level and for an id that is unknown or not
            // unlockable.
            return gameplayItemInfo != null ? gameplayItemInfo.requiredLevel : 0;
        }

        public static int RemainingTimeoutForUnlockableItemWithId(string itemId)
        {
            // Gives the remaining unlock time in seconds, decremented once per second by
            // UnlockTimeoutCoroutine. It is 0 for items that are not counting down.
            return playerUnlockingItemStates.ContainsKey(itemId) ? playerUnlockingItemStates[itemId].unlockRemainingTime : 0;
        }

        public static int UnlockPriceForUnlockableItemWithId(string itemId)
        {
            var gameplayItemInfo = GameplayItemInfoWithId(itemId);
            return gameplayItemInfo != null ? gameplayItemInfo.unlockPrice : 0;
        }

        /// <summary>
        /// True from the moment a start or pay request is sent until its result or failure has been
        /// handled, including any throttle delay.
        /// </summary>
        public static bool UnlockRequestInProgress()
        {
            return requestInProgress;
        }

        /// <summary>
        /// Order matters. The level lock is checked first, then purchasable items, which are
        /// unlocked only if owned. Weapons always count as unlocked. Free, instant Character, Tower
        /// and Reinforcement items are unlocked without ownership. Anything else depends on the
        /// player's record and its start date.
        /// </summary>
        public static UnlockableItemFrontendState FrontendStateForUnlockableItemWithId(string itemId)
        {
            bool isPurchasableItem = PurchasableItemsManager.IsPurchasableItem(itemId);
            var gameplayItemInfo = GameplayItemInfoWithId(itemId);
            if (gameplayItemInfo != null)
            {
                if (gameplayItemInfo.requiredLevel > PlayFabUserInfoCtrl.currentLevel)
                {
                    return UnlockableItemFrontendState.ItemLockedByLevel;
                }

                if (isPurchasableItem)
                {
                    return GetPurchasableItemState(itemId);
                }
               
                if (gameplayItemInfo.itemType == GameplayItemType.Weapon)
                {
                    return UnlockableItemFrontendState.ItemUnlocked;
                }
                if (gameplayItemInfo.itemType == GameplayItemType.Character || gameplayItemInfo.itemType == GameplayItemType.Tower || gameplayItemInfo.itemType == GameplayItemType.Reinforcement)
                {
                    if (gameplayItemInfo.unlockDuration == 0 && gameplayItemInfo.unlockPrice == 0)
                    {
                        return UnlockableItemFrontendState.ItemUnlocked;
                    }
                }

                // If the checks above did not settle the state, it depends on the player's record.
                // No record means Locked, a MinValue start date means Unlocked, and any other date
                // means Unlocking.
                var playerUnlockItem = PlayerUnlockItemWithId(itemId);
                return playerUnlockItem != null ? 
                    ((playerUnlockItem.unlockStartDate == System.DateTime.MinValue) ? UnlockableItemFrontendState.ItemUnlocked : UnlockableItemFrontendState.ItemUnlocking) : 
                    UnlockableItemFrontendState.ItemLocked;
            }
            return UnlockableItemFrontendState.ItemLocked;
        }

        /// <summary>
        /// For purchasable items, owning a record of any kind counts as unlocked. The start date is
        /// not checked here.
        /// </summary>
        static UnlockableItemFrontendState GetPurchasableItemState(string itemId)
        {
            var playerItem = PlayerUnlockItemWithId(itemId);
            if (playerItem != null)
                return UnlockableItemFrontendState.ItemUnlocked;
            else
                return UnlockableItemFrontendState.ItemAvailableToBuy;
        }

        public static bool PlayerHasItem(string itemId)
        {
            return PlayerUnlockItemWithId(itemId) != null;
        }

        /// <summary>
        /// Rebuilds every player record from the server. unlockedItemId is passed through so
        /// onUnlockFinishedDelegate can name the item whose countdown just ended. callBack receives
        /// true only if the response parses with status OK.
        /// </summary>
        public static void LoadPlayerUnlockableItemsState(string unlockedItemId = null, PlayFabCtrl.CallBackWithError callBack = null)
        {
            // SpecificRevision makes PlayFab run this fixed CloudScript revision instead of the
            // live one. The pay and start calls use the same value.
            var request = new ExecuteCloudScriptRequest
            {
                FunctionName = "readPlayerUnlockableItemsState",
                SpecificRevision = 847
            };
            var success = new System.Action<ExecuteCloudScriptResult>(result =>
            {
                // Parsing is delayed through the throttle coroutine. With no unlock handler given,
                // it dispatches to LoadPlayerUnlockableItemsStateResultCallback.
                Instance.StartCoroutine(Instance.ScriptResultCallbackCoroutine(result, null, unlockedItemId, null, Instance.LoadPlayerUnlockableItemsStateResultCallback, callBack));
            });
            var failure = new System.Action<PlayFabError>(error =>
            {
                // A transport failure reports false to the caller before the shared error handler
                // sees the error.
                callBack?.Invoke(false, null);
                PlayFabErrorCtrl.onError(error);
            });
            PlayFabClientAPI.ExecuteCloudScript(request, success, failure);
        }

        /// <summary>
        /// Starts a timed unlock. It does nothing while another start or pay request is in flight,
        /// and it shows an error window if the player already has a record or the item fails
        /// validation.
        /// </summary>
        public static void StartUnlockItemWithId(string itemId, System.Action<bool, string> callBack = null)
        {
            if (requestInProgress)
            {
                return;
            }

            PlayerUnlockItem playerItem = PlayerUnlockItemWithId(itemId);
            if (playerItem != null)
            {
                // The error key depends on the existing record: a set start date means the item is
                // still unlocking, and MinValue means it is already unlocked.
                string errorKey = (playerItem.unlockStartDate != DateTime.MinValue) ? "playfab_error_item_already_unlocking" : "playfab_error_item_already_unlocked";
                NotificationViewManager.ShowErrorWindow(errorKey);
                return;
            }

            if (!ValidateUnlockableItemWithId(itemId))
            {
                return;
            }

            // The flag is set only after all local checks pass, so a rejected call leaves other
            // requests free to run.
            requestInProgress = true;
            var request = new ExecuteCloudScriptRequest
            {
                FunctionName = "startUnlockPlayerItem",
                FunctionParameter = new
                {
                    itemId = itemId
                },
                SpecificRevision = 847
            };
            var success = new System.Action<ExecuteCloudScriptResult>(result =>
            {
                // StartUnlockItemWithIdResultCallback clears requestInProgress once the throttle
                // delay has passed.
                Instance.StartCoroutine(Instance.ScriptResultCallbackCoroutine(result, Instance.StartUnlockItemWithIdResultCallback, itemId, callBack));
            });
            var failure = new System.Action<PlayFabError>(error =>
            {
                // On a transport failure the flag is cleared here, because no result callback will
                // run.
                requestInProgress = false;
                callBack?.Invoke(false, itemId);
                PlayFabErrorCtrl.onError(error);
            });
            PlayFabClientAPI.ExecuteCloudScript(request, success, failure);
        }

        /// <summary>
        /// Pays to unlock an item, or to finish an unlock that is already running. buyPrice, when
        /// given, replaces the catalog unlock price in the spend report only.
        /// </summary>
        public static void PayForUnlockItemWithId(string itemId, System.Action<bool, string> callBack = null, int? buyPrice = null)
        {
            if (requestInProgress)
            {
                return;
            }

            PlayerUnlockItem playerItem = PlayerUnlockItemWithId(itemId);
            // Only fully unlocked records are rejected. A record that is still unlocking falls
            // through, so the player can pay to skip the rest of the wait.
            if (playerItem != null && playerItem.unlockStartDate == System.DateTime.MinValue)
            {
                NotificationViewManager.ShowErrorWindow("playfab_error_item_already_unlocked");
                return;
            }

            if (!ValidateUnlockableItemWithId(itemId))
            {
                return;
            }

            // For an item still unlocking, its countdown is stopped and its record is dropped
            // before the request is sent. This way the timer cannot fire a reload while the
            // payment is being processed.
            if (playerItem != null && playerItem.unlockStartDate != System.DateTime.MinValue)
            {
                if (playerUnlockingItemStates.ContainsKey(itemId))
                {
                    var unlockState = playerUnlockingItemStates[itemId];
                    if (unlockState.unlockTimerCoroutine != null)
                    {
                        // Stopping the coroutine and clearing the handle keeps any later stop
                        // attempt from acting on a finished routine.
                        Instance.StopCoroutine(unlockState.unlockTimerCoroutine);
                        unlockState.unlockTimerCoroutine = null;
                    }
                    playerUnlockingItemStates.Remove(itemId);
                }

                var unlockingItem = playerUnlockedItems.First(item => item.itemId == itemId);
                if (unlockingItem != null)
                {
                    // Listeners see the item as not owned until the payment result adds it back as
                    // unlocked.
                    playerUnlockedItems.Remove(unlockingItem);
                    OnPlayerItemsChanged?.Invoke(playerUnlockedItems);
                }
            }

            // Set only after the local record has been dropped, so the failure branch below can
            // restore it.
            requestInProgress = true;
            var request = new ExecuteCloudScriptRequest
            {
                FunctionName = "payForUnlockPlayerItem",
                FunctionParameter = new
                {
                    itemId = itemId
                },
                SpecificRevision = 847
            };
            var success = new System.Action<ExecuteCloudScriptResult>(result =>
            {
                var itemInfo = GameplayItems.GetGameplayItemInfo(itemId);

                // Reports the spend as a negative hard-currency amount. If buyPrice is 50 the
                // amount is -50; otherwise it is minus itemInfo.unlockPrice. The item type name
                // with "Type" removed is sent as a tag.
                Metrica.ReportEventHardCurrency(-(buyPrice ?? itemInfo.unlockPrice),itemId , Metrica.CurrencyCategory.SKIP, new string[] { "Unlock", itemInfo.itemType.ToString().Replace("Type", "")});

                Instance.StartCoroutine(Instance.ScriptResultCallbackCoroutine(result, Instance.PayForUnlockItemWithIdResultCallback, itemId, callBack));
            });
            var failure = new System.Action<PlayFabError>(error =>
            {
                requestInProgress = false;
                // On failure, the dropped unlocking record is put back and its countdown restarted
                // from server time. The Contains check keeps a record that is already present from
                // being added twice.
                if (playerItem != null && playerItem.unlockStartDate != System.DateTime.MinValue && !playerUnlockedItems.Contains(playerItem))
                {
                    playerUnlockedItems.Add(playerItem);
                    StartHandlingUnlockingItem(playerItem);
                    OnPlayerItemsChanged?.Invoke(playerUnlockedItems);
                }
                callBack?.Invoke(false, itemId);
                PlayFabErrorCtrl.onError(error);
            });
            PlayFabClientAPI.ExecuteCloudScript(request, success, failure);
        }

        /// <summary>
        /// Spaces out CloudScript results that come close together before dispatching them.
        /// Starting from -2, the first two results within 15 seconds of each other pass at once.
        /// The third waits 8 s (counter 1), and the fourth waits 16 s (counter 2), which resets the
        /// counter to -2. A gap of 15 s or more also resets it.
        /// </summary>
        IEnumerator ScriptResultCallbackCoroutine(ExecuteCloudScriptResult result, UnlockScriptResultCallback resultCallback, string itemId, 
            System.Action<bool, string> unlockItemCallback, LoadUnlockableItemsScriptResultCallback loadUnlockableItemsCallback = null, PlayFabCtrl.CallBackWithError callBackError = null)
        {
            // The wait uses real time, while the burst check compares DateTime.Now against the
            // time of the previous handled result.
            if (DateTime.Now.Subtract(lastScriptResultTime).TotalSeconds < SCRIPT_OFFSET_SECONDS)
            {
                scriptResultCounter++;
                if (scriptResultCounter > 0)
                {
                    // WaitForSecondsRealtime is not affected by Time.timeScale, so a paused game
                    // does not stretch the delay.
                    yield return new WaitForSecondsRealtime(scriptResultCounter * WAITING_OFFSET);

                    if (scriptResultCounter * WAITING_OFFSET >= MAX_WAITING_TIME)
                    {
                        scriptResultCounter = -2;
                    }
                }
            }
            else
            {
                scriptResultCounter = -2;
            }
            
            // The stamp is taken after any wait, so a delayed result counts as the most recent one
            // for the next comparison.
            lastScriptResultTime = DateTime.Now;

            // Only one handler runs. The unlock handler wins when both are given, and nothing runs
            // when both are null.
            if (resultCallback != null)
            {
                resultCallback(result, itemId, unlockItemCallback);
            }
            else if(loadUnlockableItemsCallback != null)
            {
                loadUnlockableItemsCallback(result, itemId, callBackError);
            }
        }

        /// <summary>
        /// Handles the payment result. On OK the item is added as unlocked; on ERROR or any other
        /// status the caller gets false and the full state is reloaded to undo the local removal.
        /// </summary>
        void PayForUnlockItemWithIdResultCallback(ExecuteCloudScriptResult result, string itemId, System.Action<bool, string> callBack)
        {
            try
            {
                // Cleared before parsing, so a malformed response that throws still frees the
                // flag.
                requestInProgress = false;
                var jsonResult = result.FunctionResult as JsonObject;
                string status = jsonResult["status"] as string;
                if (status == "OK")
                {
                    var item = new PlayerUnlockItem();
                    item.itemId = itemId;
                    // MinValue marks the record as fully unlocked, so
                    // FrontendStateForUnlockableItemWithId reports ItemUnlocked.
                    item.unlockStartDate = DateTime.MinValue;
                    playerUnlockedItems.Add(item);

                    // Refreshes the user's info after a successful payment.
                    PlayFabUserInfoCtrl.UpdateUserInfo();

                    if (callBack != null)
                    {
                        callBack(true, itemId);
                    }
                    if (result.FunctionResult != null)
                    {
                        PlayFabErrorCtrl.AddDebugMessage(result.FunctionResult.ToString());
                    }

                    OnPlayerItemsChanged?.Invoke(playerUnlockedItems);
                }
                else if (status == "ERROR")
                {
                    // The reload restores any unlocking record that was dropped before the
                    // request, because the server state was not changed.
                    LoadPlayerUnlockableItemsState();
                    NotificationViewManager.ShowErrorWindow(jsonResult["messageValue"] as string);
                    if (callBack != null)
                    {
                        callBack(false, itemId);
                    }
                    Debug.LogError(result.FunctionResult);
                }
                else
                {
                    LoadPlayerUnlockableItemsState();
                    if (callBack != null)
                    {
                        callBack(false, itemId);
                    }
                    Debug.LogError(result.FunctionResult);
                }
            }
            catch (System.Exception e)
            {
                // A parse failure also triggers a reload, so local records do not stay out of step
                // with the server.
                LoadPlayerUnlockableItemsState();
                if (callBack != null)
                {
                    callBack(false, itemId);
                }
                Debug.LogError("payForUnlockPlayerItem parse: " + result.FunctionResult + " || " + e);
            }
        }

        /// <summary>
        /// Handles the start-unlock result. On OK it adds an unlocking record and starts its
        /// countdown. On ERROR or another status it reports false without reloading, because
        /// nothing was changed locally before the request.
        /// </summary>
        void StartUnlockItemWithIdResultCallback(ExecuteCloudScriptResult result, string itemId, System.Action<bool, string> callBack)
        {
            try
            {
                requestInProgress = false;
                var jsonResult = result.FunctionResult as JsonObject;
                string status = jsonResult["status"] as string;
                if (status == "OK")
                {
                    // The server sends the start time as milliseconds since the Unix epoch,
                    // written as a string.
                    string unlockStartDate = jsonResult["unlockStartDateValue"] as string;

                    PlayerUnlockItem item = new PlayerUnlockItem();
                    item.itemId = itemId;
                    // For example, "86400000" becomes 1970-01-02 00:00. RemainingUnlockTime
                    // compares this against PlayFabCtrl.ServerTime.
                    item.unlockStartDate = new DateTime(1970, 1, 1) +
                                           TimeSpan.FromMilliseconds(System.Convert.ToDouble(unlockStartDate));
                    playerUnlockedItems.Add(item);

                    // Starts the one-second countdown if time remains. If the duration has already
                    // passed, the record is marked unlocked at once.
                    StartHandlingUnlockingItem(item);

                    if (callBack != null)
                    {
                        callBack(true, itemId);
                    }

                    PlayFabErrorCtrl.AddDebugMessage(result.FunctionResult.ToString());
                    OnPlayerItemsChanged?.Invoke(playerUnlockedItems);
                }
                else if (status == "ERROR")
                {
                    // In this branch the server message is treated as a localization key before it
                    // is shown. The pay handler shows the message as received.
                    NotificationViewManager.ShowErrorWindow(Localization.Get(jsonResult["messageValue"] as string));
                    if (callBack != null)
                    {
                        callBack(false, itemId);
                    }
                    Debug.LogError(result.FunctionResult);
                }
                else
                {
                    if (callBack != null)
                    {
                        callBack(false, itemId);
                    }
                    Debug.LogError(result.FunctionResult);
                }
            }
            catch (System.Exception e)
            {
                // Only a parse failure here triggers a reload, because a successful start may
                // already have been recorded on the server.
                LoadPlayerUnlockableItemsState();
                if (callBack != null)
                {
                    callBack(false, itemId);
                }
                Debug.LogError("startUnlockPlayerItem parse: " + result.FunctionResult + " || " + e);
            }
        }

        /// <summary>
        /// Replaces all player records with the server's data, announces items the server lists as
        /// finished by time, and restarts or refreshes countdowns.
        /// </summary>
        void LoadPlayerUnlockableItemsStateResultCallback(ExecuteCloudScriptResult result, string unlockedItemId, PlayFabCtrl.CallBackWithError callBack)
        {
            try
            {
                var jsonResult = result.FunctionResult as JsonObject;
                string status = jsonResult["status"] as string;
                if (status == "OK")
                {
                    string unlockedItemsStr = jsonResult["unlockItems"] as string;
                    string unlockedByTimeStr = jsonResult["unlockedByTime"] as string;

                    // unlockItems is a JSON object string that maps each item id to its start time
                    // in milliseconds. An empty value means the item is fully unlocked.
                    var unlockedItems = JsonWrapper.DeserializeObject<Dictionary<string, string>>(unlockedItemsStr);
                    // The list is cleared only after the JSON has been parsed, so a malformed
                    // string throws first and leaves the old records untouched.
                    playerUnlockedItems.Clear();
                    foreach (string itemId in unlockedItems.Keys)
                    {
                        PlayerUnlockItem item = PlayerUnlockItemFromLoadedData(unlockedItems, itemId);
                        playerUnlockedItems.Add(item);
                    }

                    // Each id in unlockedByTime is passed to NewItemsCtrl.AddNewUnlockedItem and
                    // onNewItemDelegate.
                    var unlockedByTime = new List<string>(JsonWrapper.DeserializeObject<List<string>>(unlockedByTimeStr));

                    var list = JsonWrapper.DeserializeObject<List<string>>(unlockedByTimeStr);
                    foreach (string itemId in unlockedByTime)
                    {
                        NewItemsCtrl.AddNewUnlockedItem(itemId);
                        onNewItemDelegate?.Invoke(itemId);
                    }

                    // Each record goes through StartHandlingUnlockingItem. Items with an existing
                    // timer just get their remaining time updated, items without one get a new
                    // timer, and items whose time has passed are marked unlocked locally.
                    foreach (PlayerUnlockItem item in playerUnlockedItems)
                    {
                        StartHandlingUnlockingItem(item);
                    }

                    // Fires only when the reload was triggered by a finished countdown, which
                    // passes that item's id.
                    if (onUnlockFinishedDelegate != null && !string.IsNullOrEmpty(unlockedItemId))
                    {
                        onUnlockFinishedDelegate(unlockedItemId);
                    }
                    if (callBack != null)
                    {
                        callBack(true, null);
                    }
                    PlayFabErrorCtrl.AddDebugMessage(result.FunctionResult.ToString());
                    OnPlayerItemsChanged?.Invoke(playerUnlockedItems);
                }
                else
                {
                    if (callBack != null)
                    {
                        callBack(false, null);
                    }
                    Debug.LogError(result.FunctionResult);
                }
            }
            catch (System.Exception e)
            {
                if (callBack != null)
                {
                    callBack(false, null);
                }
                Debug.LogError("readPlayerUnlockableItemsState parse: " + result.FunctionResult + " || " + e);
            }
        }

        /// <summary>
        /// Clears all player state and stops every running countdown. It logs an error and changes
        /// nothing if no instance exists.
        /// </summary>
        public static void OnLogout()
        {
            if (Instance == null)
            {
                UnityEngine.Debug.LogError("Unlockable Items Manager isn't initialized!");
                return;
            }
            playerUnlockedItems.Clear();
            requestInProgress = false;

            // The loop only changes fields inside the values, so going through Keys is not
            // disturbed. Removing the entries is left to the Clear below.
            foreach (string itemId in playerUnlockingItemStates.Keys)
            {
                var unlockState = playerUnlockingItemStates[itemId];
                if (unlockState.unlockTimerCoroutine != null)
                {
                    Instance.StopCoroutine(unlockState.unlockTimerCoroutine);
                    unlockState.unlockTimerCoroutine = null;
                }
            }
            playerUnlockingItemStates.Clear();
        }

        #endregion


		#region UNLOCKABLE ITEMS HANDLING

        /// <summary>
        /// Works only on records that are still unlocking. Records already marked unlocked are left
        /// alone.
        /// </summary>
        private static void StartHandlingUnlockingItem(PlayerUnlockItem unlockItem)
        {
            if (unlockItem.unlockStartDate != System.DateTime.MinValue)
            {
                int remainingUnlockTime = RemainingUnlockTime(unlockItem);

                if (remainingUnlockTime > 0)
                {
                    if (playerUnlockingItemStates.ContainsKey(unlockItem.itemId))
                    {
                        var unlockedItemState = playerUnlockingItemStates[unlockItem.itemId];
                        // Updating the remaining time on the existing state object is enough,
                        // because the running coroutine reads the same object on every tick.
                        unlockedItemState.unlockRemainingTime = remainingUnlockTime;
                    }
                    else
                    {
                        var unlockedItemState = new PlayerUnlockItemState();
                        unlockedItemState.unlockRemainingTime = remainingUnlockTime;
                        playerUnlockingItemStates[unlockItem.itemId] = unlockedItemState;
                        // The entry is added before the coroutine starts, so the coroutine can
                        // later find its own key by matching the state object.
                        unlockedItemState.unlockTimerCoroutine = Instance.StartCoroutine(Instance.UnlockTimeoutCoroutine(unlockedItemState));
                    }
                }
                else
                {
                    // Time already ran out, so the record is marked unlocked locally and announced
                    // as new, without starting a timer.
                    unlockItem.unlockStartDate = System.DateTime.MinValue;
                    NewItemsCtrl.AddNewUnlockedItem(unlockItem.itemId);
                    onNewItemDelegate?.Invoke(unlockItem.itemId);
                }
            }
        }

        /// <summary>
        /// Returns whole seconds until the unlock ends, measured against server time. It is 0 for
        /// unlocked records, for unknown or non-unlockable items, and for finished unlocks.
        /// </summary>
        private static int RemainingUnlockTime(PlayerUnlockItem unlockItem)
        {
            if (unlockItem.unlockStartDate != System.DateTime.MinValue)
            {
                var gameplayItemInfo = GameplayItemInfoWithId(unlockItem.itemId);
                if (gameplayItemInfo != null)
                {
                    // unlockDuration is in milliseconds. A duration of 3,600,000 started 600 s
                    // before server time gives 3000 seconds; the int cast drops any fraction.
                    DateTime endTime = unlockItem.unlockStartDate.AddMilliseconds(gameplayItemInfo.unlockDuration);
                    DateTime serverTime = PlayFabCtrl.ServerTime;
                    return (int)((endTime > serverTime) ? (endTime - serverTime).TotalSeconds : 0);
                }
            }

            return 0;
        }

        /// <summary>
        /// Counts down once per second. When it reaches zero it removes its own table entry and
        /// reloads state with that item id, so onUnlockFinishedDelegate fires for it.
        /// </summary>
        IEnumerator UnlockTimeoutCoroutine(PlayerUnlockItemState unlockState)
        {
            while (unlockState.unlockRemainingTime > 0)
            {
                // The counter drops before each wait, so RemainingTimeoutForUnlockableItemWithId
                // shows one second less than the wait still left. WaitForSeconds uses scaled game
                // time.
                unlockState.unlockRemainingTime--;
                yield return new WaitForSeconds(1);
            }
            if (unlockState.unlockTimerCoroutine != null)
            {
                StopCoroutine(unlockState.unlockTimerCoroutine);
                unlockState.unlockTimerCoroutine = null;
            }
            // The entry is found by comparing the state object itself, because the coroutine does
            // not hold the item id.
            var unlockedItemPair = playerUnlockingItemStates.First(keyValuePair => keyValuePair.Value == unlockState);
            string unlockStateKey = unlockedItemPair.Key;
            playerUnlockingItemStates.Remove(unlockStateKey);
            // A reload, instead of a local edit, gets the final unlocked state from the server.
            LoadPlayerUnlockableItemsState(unlockStateKey, null);
        }

        /// <summary>
        /// Builds a record from one entry of the loaded map. An empty or missing date gives
        /// MinValue, which means unlocked; otherwise the epoch milliseconds are converted as in the
        /// start handler. It returns null for an empty id or one not in the map.
        /// </summary>
        private static PlayerUnlockItem PlayerUnlockItemFromLoadedData(Dictionary<string, string> dataDictionary, string itemId)
        {
            if (!string.IsNullOrEmpty(itemId) && dataDictionary.ContainsKey(itemId))
            {
                var playerUnlockItem = new PlayerUnlockItem();
                playerUnlockItem.itemId = itemId;
                string dateStr = dataDictionary[itemId];
                playerUnlockItem.unlockStartDate = !string.IsNullOrEmpty(dateStr) ? new System.DateTime(1970, 1, 1) + System.TimeSpan.FromMilliseconds(Convert.ToDouble(dateStr)) : System.DateTime.MinValue;
                return playerUnlockItem;
            }
            return null;
        }

        /// <summary>
        /// Shows an error window and returns false when the id is unknown or not unlockable, or
        /// when the player's level is below the required level. An item needing level 5 passes at
        /// level 5.
        /// </summary>
        private static bool ValidateUnlockableItemWithId(string itemId)
        {
            var gameplayItemInfo = GameplayItemInfoWithId(itemId);
            if (gameplayItemInfo != null)
            {
                if (PlayFabUserInfoCtrl.currentLevel >= gameplayItemInfo.requiredLevel)
                {
                    return true;
                }
               NotificationViewManager.ShowErrorWindow("playfab_error_unlock_item_level_restriction");
            }
            else
            {
                NotificationViewManager.ShowErrorWindow("playfab_error_unknown_unlockable_item");
            }
            return false;
        }

        /// <summary>
        /// The single lookup used by this API, which treats items not marked unlockable the same as
        /// unknown ids.
        /// </summary>
        public static GameplayItemInfo GameplayItemInfoWithId(string itemId)
        {
            if (string.IsNullOrEmpty(itemId))
            {
                return null;
            }

            var gameplayItemInfo = GameplayItems.GetGameplayItemInfo(itemId);

            // An item that exists but has isUnlockable false gives null, so every caller reports
            // it as locked or unknown.
            return (gameplayItemInfo != null && gameplayItemInfo.isUnlockable) ? gameplayItemInfo : null;
        }

        /// <summary>
        /// Returns the first matching record, or null if the player has none for this id.
        /// </summary>
        private static PlayerUnlockItem PlayerUnlockItemWithId(string itemId)
        {
            return playerUnlockedItems.FirstOrDefault(item => item.itemId == itemId);
        }

        #endregion
    }
}
