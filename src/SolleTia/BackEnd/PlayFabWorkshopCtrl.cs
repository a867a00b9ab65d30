/*
 * Keeps the client-side workshop state: the player's production queue, level and experience, the
 * workshop settings from title data, and per-item workshop info from the chests catalog. This
 * static state is filled by handlers that a component instance subscribes in Awake, so at least
 * one instance must exist for updates to arrive. CloudScript calls add an item to the queue,
 * finish an item at once, or refresh the queue, and each result goes through
 * ParseCloudscriptResult. On status OK it refreshes user info, then runs the caller's callback
 * and, if items were granted, fires OnNewRewardsGranted, reports analytics and reloads inventory.
 * Each failure path runs the callback and fires OnWorkshopError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.PlayFab;
using Core.Metrica;
using UI.UGUI;
using PlayfabModels = PlayFab.ClientModels;
using PlayFab;
using PlayFab.Json;
using Core.PlayFab.Structures;

namespace SolleTia.BackEnd
{
	public class PlayFabWorkshopCtrl : UnityEngine.MonoBehaviour 
	{
        public static Action<WorkshopRewards> OnNewRewardsGranted;
		public static Action OnWorkshopPlayerDataUpdated;
		public static Action OnWorkshopError;
		public static Action OnWorkshopDataChangedByPremium;

		/// <summary>
		/// playerData is the live queue. lastSavedPlayerData holds the queue captured when a
		/// CloudScript call succeeds, before user info is refreshed. playerDataString is the raw
		/// JSON last deserialized, and it lets unchanged updates be skipped.
		/// </summary>
		static WorkshopPlayerData playerData;
		static WorkshopPlayerData lastSavedPlayerData;
		static String playerDataString;

		/// <summary>
		/// refreshRequestInProgress blocks overlapping refresh calls. playerDataLoaded lets the
		/// PlayerData setter tell a real level rise from a first load.
		/// </summary>
		private static bool refreshRequestInProgress = false;
		private static bool playerDataLoaded = false;
   
        public static List<WorkshopSlotForLevel> SlotsForLevels { get; private set; }

		public static int SlotsMaxCount { get; private set; }

		/// <summary>
		/// Each Progress entry takes one slot, whether it is still producing or ready.
		/// </summary>
		public static int UsedSlots { get { return PlayerData.Progress.Length; } }

		/// <summary>
		/// Counts every level's unlocks regardless of the player's level. Example: base 2, premium
		/// 1, and levels unlocking 1 and 2 slots give 6 with premium and 5 without.
		/// </summary>
		public static int AllAvailableSlots
		{
			get
			{
				return Settings.BaseSlots + (PlayFabPremiumCtrl.UserHasPremium() ? Settings.PremiumSlots : 0) + AllUnlockableSlots;
			}
		}

		/// <summary>
		/// Counts only unlocks of levels at or below the player's level. Example: base 2, no
		/// premium, levels 1 and 3 each unlocking one slot, and player level 2 give 3.
		/// </summary>
		public static int AllAvailableByLevelSlots
		{
			get
			{
				return Settings.BaseSlots + (PlayFabPremiumCtrl.UserHasPremium() ? Settings.PremiumSlots : 0) + Settings.Levels.Sum((levelInfo) => levelInfo.Level <= PlayerData.Level ? levelInfo.SlotsUnlocked : 0);
			}
		}

		public static int AllUnlockableSlots { get { return Settings.Levels.Sum((levelInfo) => levelInfo.SlotsUnlocked); } }

		/// <summary>
		/// Never returns null: an empty level-zero object is created on first read.
		/// </summary>
		public static WorkshopPlayerData PlayerData {
			get
			{
				if (playerData == null)
				{
					playerData = new WorkshopPlayerData();
					playerData.Level = 0;
					playerData.Experience = 0;
					playerData.Progress = new WorkshopPlayerData.InProductionItemInfo[0];
				}
				return playerData;
			}
			set
			{
				// Fires the level-up event only when the level of already loaded data rises. The
				// reported value is one higher than the stored level, which looks zero-based.
				if (value != null && playerDataLoaded && PlayerData.Level < value.Level)
				{
					Metrica.ReportEventWorkshopLevelUp(value.Level + 1);
				}
				// Setting null marks the data as not loaded, so the next real load does not count
				// as a level-up; the next read then creates an empty object.
				playerDataLoaded = value != null;

				playerData = value;
				OnWorkshopPlayerDataUpdated?.Invoke();
			}
		}

		/// <summary>
		/// Starts with an empty level list so the Sum-based slot properties work before title data
		/// arrives.
		/// </summary>
		private static WorkshopSettings settings = new WorkshopSettings() {Levels = new WorkshopSettings.WorkshopLevelInfo[0]};
		public static WorkshopSettings Settings
        {
            get { return settings; }
            // Assigning settings recomputes the per-level slot list and the maximum slot count.
            // SlotsMaxCount includes premium slots whether or not the player has premium.
            set
            {
                settings = value;
                SlotsForLevels = WorkshopHelper.GetSlotsByLevels(settings);
				SlotsMaxCount = settings.BaseSlots + settings.PremiumSlots + AllUnlockableSlots;
            }
        }

		/// <summary>
		/// Filled from the chests catalog. The first entry seen for an item id is kept, and later
		/// catalog updates do not overwrite it; the value may be null.
		/// </summary>
		public static Dictionary<String, WorkshopItemInfo> AllWorkshopItemsInfo = new Dictionary<string, WorkshopItemInfo>();

		/// <summary>
		/// Stops at the first produced entry, while ReadyItemsCount walks the whole queue.
		/// </summary>
		public static bool HasReadyItems()
		{
			foreach (var queueItem in PlayerData.Progress)
			{
				WorkshopHandlerState state = WorkshopHelper.GetProducedItemState(queueItem);

				if (state.Produced())
					return true;
			}

			return false;
		}

		public static int ReadyItemsCount()
		{
			int readyItemsCount = 0;
			foreach (var queueItem in PlayerData.Progress)
			{
				WorkshopHandlerState state = WorkshopHelper.GetProducedItemState(queueItem);

				if (state.Produced())
					readyItemsCount++;
			}

			return readyItemsCount;
		}

		/// <summary>
		/// Both slot checks use the level-limited count, not AllAvailableSlots.
		/// </summary>
		public static bool HasFreeSlots()
		{
			return AllAvailableByLevelSlots - UsedSlots > 0;
		}

		public static bool MaximumSlotsUsed()
		{
			return AllAvailableByLevelSlots <= UsedSlots;
		}

		/// <summary>
		/// Levels above the last configured one use the last level's experience. Example: with 5
		/// levels, level 7 reads index 4.
		/// </summary>
		public static int GetExperienceForLevel(int level)
		{
			int levelIndex = level > Settings.Levels.Length - 1 ? Settings.Levels.Length - 1 : level;
			return Settings.Levels[levelIndex].Experience;
		}

		/// <summary>
		/// Returns null both for unknown items and for items whose catalog data had no workshop
		/// info.
		/// </summary>
		public static WorkshopItemInfo GetWorkshopItemInfo(PlayfabModels.CatalogItem catalogItem)
		{
			if (AllWorkshopItemsInfo.ContainsKey(catalogItem.ItemId))
			{
				return AllWorkshopItemsInfo[catalogItem.ItemId];
			}

			return null;
		}

		#region Unity API
		/// <summary>
		/// These handlers update static state but live as long as this instance; OnDestroy removes
		/// the same five.
		/// </summary>
		void Awake()
		{
			PlayFabLoginCtrl.onLogOut += OnLogOut;
			PlayFabPremiumCtrl.onChange += OnPremiumChange;
			PlayFabCatalogsCtrl.onUpdateCatalog += OnUpdateCatalog;
			PlayFabUserInfoCtrl.onUpdateReadOnlyData += OnUpdateReadOnlyData;
			PlayFabTitleDataCtrl.OnTitleDataKeysUpdated += OnTitleDataKeysUpdated;
		}

		void OnDestroy()
		{
			PlayFabLoginCtrl.onLogOut -= OnLogOut;
			PlayFabPremiumCtrl.onChange -= OnPremiumChange;
			PlayFabCatalogsCtrl.onUpdateCatalog -= OnUpdateCatalog;
			PlayFabUserInfoCtrl.onUpdateReadOnlyData -= OnUpdateReadOnlyData;
			PlayFabTitleDataCtrl.OnTitleDataKeysUpdated -= OnTitleDataKeysUpdated;
		}
		#endregion

		/// <summary>
		/// Assigning through the setter fires OnWorkshopPlayerDataUpdated and sets
		/// playerDataLoaded, which the next line clears again.
		/// </summary>
		void OnLogOut()
		{
			PlayerData = new WorkshopPlayerData() { Progress = new WorkshopPlayerData.InProductionItemInfo[0] };
			playerDataLoaded = false;
			playerDataString = String.Empty;
			AllWorkshopItemsInfo.Clear();
			// Clearing the cached premium flag makes the next OnPremiumChange always rebuild the
			// slots and fire its event.
			hasPremium = null;
		}

		void OnTitleDataKeysUpdated(Dictionary<string, string> changedKeys)
        {
            if (changedKeys.ContainsKey("workshopSettings"))
            {
				Settings = PlayFabSimpleJson.DeserializeObject<WorkshopSettings>(changedKeys["workshopSettings"]);
            }
        }

        static bool? hasPremium;
		void OnPremiumChange()
		{
			// Acts only when the premium state differs from the last one seen, or when none has
			// been seen yet.
			if ((!hasPremium.HasValue) || hasPremium.Value != PlayFabPremiumCtrl.UserHasPremium())
			{
				hasPremium = PlayFabPremiumCtrl.UserHasPremium();
                // Uses the settings field directly; SlotsMaxCount is not recomputed here.
                SlotsForLevels = WorkshopHelper.GetSlotsByLevels(settings);
				OnWorkshopDataChangedByPremium?.Invoke();
			}
		}

        /// <summary>
        /// Runs after user read-only data refreshes. The premium check is reached when the workshop
        /// JSON is absent or has changed.
        /// </summary>
        void OnUpdateReadOnlyData()
        {
            if (PlayFabUserInfoCtrl.userReadOnlyData.ContainsKey("workshopInfo"))
			{
				String sourceString = PlayFabUserInfoCtrl.userReadOnlyData["workshopInfo"].Value;
				// An identical JSON string returns early, so neither the setter nor
				// OnPremiumChange runs in that case.
				if (playerDataString == sourceString)
					return;

				playerDataString = sourceString;
				PlayerData = PlayFabSimpleJson.DeserializeObject<WorkshopPlayerData>(playerDataString);
			}

			OnPremiumChange();
        }

		void OnUpdateCatalog(String catalogName)
		{
			// Only the chests catalog is read for workshop info.
			if (catalogName != "chests")
				return;

			foreach (var catalogItem in PlayFabCatalogsCtrl.GetCatalog(catalogName))
			{
				if (catalogItem.ValidateCatalogItem())
				{
					var itemInfo = ParseWorkshopItemInfo(catalogItem);

					if (!AllWorkshopItemsInfo.ContainsKey(catalogItem.ItemId))
						AllWorkshopItemsInfo.Add(catalogItem.ItemId, itemInfo);
				}
			}
		}

		WorkshopItemInfo ParseWorkshopItemInfo(PlayfabModels.CatalogItem catalogItem)
		{
			// The null-conditional guards against a null catalog item. Only a workshopInfo entry
			// in the item's custom data yields an info object.
			JsonObject catalogJsonData = catalogItem?.GetCustomData();

			if (catalogJsonData != null && catalogJsonData.ContainsKey("workshopInfo"))
			{
				return PlayFabSimpleJson.DeserializeObject<WorkshopItemInfo>(catalogJsonData["workshopInfo"].ToString());
			}

			return null;
		}

		#region Cloudscript Functions

		/// <param name="itemId">Id предмета из каталога</param>
		/// <param name="catalogName">Название каталога к которому относится добавляемые вещь</param>
		/// <param name="slotIndex">Индекс добавленного слота</param>
		/// <param name="category">Категория добавленного предмета</param>
		/// <param name="currency">Валюта (используется для оплаты)</param>
		/// <param name="price">Цена предмета (используется для оплаты)</param>
		/// <param name="callback">Вызывается в любом случае(после ошибки или успешного завершения)</param>
		public static void AddItemToWorkShop(String itemId, String catalogName, int slotIndex, String category, String currency, int price, Action callback = null, bool transferToHardCurrency = false)
        {
			// The server call receives only the item id, catalog name and transfer flag, pinned to
			// the same fixed CloudScript revision as the other workshop calls. slotIndex,
			// category, currency and price are used only for analytics.
			PlayfabModels.ExecuteCloudScriptRequest request = new PlayfabModels.ExecuteCloudScriptRequest() {
				FunctionName = "addToWorkshopQueue",
				FunctionParameter = new { itemId = itemId, catalogName = catalogName, transferToHardCurrency = transferToHardCurrency},
				SpecificRevision = 847
			};

			Action<PlayfabModels.ExecuteCloudScriptResult> resultCallback = (result) =>
			{
                ParseCloudscriptResult(result, callback);

                // Analytics are sent only on status OK, after ParseCloudscriptResult. The slot is
                // reported one-based and the spend as a negative currency change.
                if (result.FunctionResult is JsonObject result_func &&
                    result_func["status"] is string result_str && result_str == "OK")
                {
                    // Metrica
                    Metrica.ReportEventWorkshopCraftStart(PlayerData.Level, slotIndex + 1, itemId, category, currency, price);
                    Metrica.ReportEventCurrency(currency, -price, itemId, Metrica.CurrencyCategory.WORKSHOPCRAFTSTART, new [] { category });
                }
			};

			PlayFabClientAPI.ExecuteCloudScript(request, resultCallback, (error) => ProcessPlayfabError(error, callback));
        }

        public static void InstantProduceItem(int itemIndex, int realPrice, Action callback = null)
        {
            PlayfabModels.ExecuteCloudScriptRequest request = new PlayfabModels.ExecuteCloudScriptRequest()
            {
                FunctionName = "produceItemImmediately",
                FunctionParameter = new { itemIndex = itemIndex },
                SpecificRevision = 847
            };

            Action<PlayfabModels.ExecuteCloudScriptResult> resultCallback = (result) =>
            {
                // The slot entry is read before ParseCloudscriptResult starts its refresh.
                // skippedSeconds is the time left until ReadyTime by server time, or 0 without a
                // ReadyTime. Example: a ReadyTime five minutes after server time gives 300.
                WorkshopPlayerData.InProductionItemInfo progress = PlayerData.Progress[itemIndex]; // сохраняем предмет из слота

                //now - skip time
                int skippedSeconds = progress.ReadyTime.HasValue ? (int)(progress.ReadyTime.Value.ToDateTimeFromJavaMilliseconds() - PlayFabCtrl.ServerTime).TotalSeconds : 0;

                ParseCloudscriptResult(result, callback);

                if (result.FunctionResult is JsonObject result_func && result_func["status"] is string status_str && status_str == "OK")
                {
                    // grantedItems being present means the item was produced; only then are the
                    // skip and the hard-currency spend reported.
                    if (result_func.ContainsKey("grantedItems")) // означает что предмет был произведен
                    {
                        // Metrica skip
                        Metrica.ReportEventWorkshopSkip(PlayerData.Level, progress.ItemId, "hard", skippedSeconds, 0);
                        Metrica.ReportEventHardCurrency(-realPrice, progress.ItemId, Metrica.CurrencyCategory.WORKSHOPSKIP, new [] { progress.CatalogName });
                    }
                }
            };

            PlayFabClientAPI.ExecuteCloudScript(request, resultCallback, (error) => ProcessPlayfabError(error, callback));
        }

		/// <summary>
		/// While a request is pending, further calls return at once and their callbacks are never
		/// invoked. The flag clears on both the result and error paths.
		/// </summary>
		public static void RefreshWorkshopInfo(Action callback = null)
		{
			if (refreshRequestInProgress)
			{
				return;
			}
			refreshRequestInProgress = true;

			PlayfabModels.ExecuteCloudScriptRequest request = new PlayfabModels.ExecuteCloudScriptRequest()
			{
				FunctionName = "refreshWorshopInfo",
				SpecificRevision = 847
			};

			Action<PlayfabModels.ExecuteCloudScriptResult> resultCallback = (result) =>
			{
				ParseCloudscriptResult(result, callback);
				refreshRequestInProgress = false;
			};

			Action<PlayFabError> errorCallback = (error) =>
			{
				ProcessPlayfabError(error, callback);
				refreshRequestInProgress = false;
			};

			PlayFabClientAPI.ExecuteCloudScript(request, resultCallback, errorCallback);
		}
        #endregion

        #region CloudScript
        private static void ParseCloudscriptResult(PlayfabModels.ExecuteCloudScriptResult result, Action callback = null)
        {
            try
            {
                if (result.FunctionResult != null)
                {
                    Core.Debug.LogPlayFab(result.FunctionResult.ToString());
                    JsonObject func_result = result.FunctionResult as JsonObject;
                    // A result that is not a JsonObject throws here and is handled by the catch,
                    // which runs the callback and fires OnWorkshopError.
                    if (func_result["status"] as string == "OK")
                    {
                        // ProcessData later reads start and ready times from this copy of the
                        // queue as it stood before the user info refresh.
                        lastSavedPlayerData = PlayerData;
                        WorkshopRewards grantedItems = null;
                        if (func_result.ContainsKey("grantedItems"))
                        {
                            // The granted items arrive as a JSON string inside the result and are
                            // deserialized separately.
                            grantedItems = PlayFabSimpleJson.DeserializeObject<WorkshopRewards>(func_result["grantedItems"] as string);
                        }

                        // The caller's callback runs only after user info has been refreshed,
                        // whatever that refresh returns.
                        Action<bool> updateUserInfoDone = (res) =>
                        {
                            callback?.Invoke();
                            
                            if (grantedItems != null)
                            {
                                OnNewRewardsGranted?.Invoke(grantedItems);
                                ProcessData(lastSavedPlayerData, grantedItems);
                                PlayFabInventoryCtrl.UpdateInventoryWithoutChestContainers();
                            }
                        };

                        // Currency auto-counting is switched off before the refresh when the
                        // rewards include items.
                        if (grantedItems?.RewardedItems != null && grantedItems.RewardedItems.Length > 0)
                            CurrencyDisplay.EnableAutoCounting(false);

                        PlayFabUserInfoCtrl.UpdateUserInfo(updateUserInfoDone, true, true, false, false, false, false, false);
                    }
                    else
                    {
                        callback?.Invoke();
                        OnWorkshopError?.Invoke();
                    }
                }
                else
                {
                    // A null FunctionResult is treated as a script failure, and its error message
                    // and stack are logged.
                    Core.Debug.LogErrorPlayFab("Error: " + result.Error.Message + "  Stack: " + result.Error.StackTrace);
                    callback?.Invoke();
                    OnWorkshopError?.Invoke();
                }
            }
            catch (Exception ex)
            {
                callback?.Invoke();
                OnWorkshopError?.Invoke();
                Core.Debug.LogError("Exception: " + ex.Message + " " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Logs the PlayFab error, then runs the callback and fires OnWorkshopError in the same
        /// order as the failure paths above.
        /// </summary>
        private static void ProcessPlayfabError(PlayFabError error, Action callback = null)
        {
            Core.Debug.LogError(error.ErrorMessage);
            callback?.Invoke();
            OnWorkshopError?.Invoke();
        }
        #endregion

        #region Metrica
        /// <summary> Отправляет аналитику получения предмета из слота </summary>
        /// <see cref="Core.Metrica.Metrica"/>
        private static void ProcessData(WorkshopPlayerData workshopPlayerData, WorkshopRewards rewards)
        {
            try
            {
                // Each produced item is matched to the first queue entry with the same item id, so
                // two queued copies of one item both match the first entry. Any exception is
                // logged and swallowed.
                foreach (WorkshopRewards.ProducedItem producedItem in rewards.ProducedItems)
                {
                    var inProdInfo = workshopPlayerData.Progress.FirstOrDefault((item) => item.ItemId == producedItem.ItemId);
                    
                    if(inProdInfo != null)
                    {
                        var wShopInfo = new WorkshopItemUIInfo(PlayFabCatalogsCtrl.GetCatalogItem(inProdInfo.CatalogName, inProdInfo.ItemId), WorkshopHandlerState.Produced);
                        
                        // report
                        int productionCountInSeconds = !inProdInfo.ReadyTime.HasValue || !inProdInfo.StartTime.HasValue ? 0 : (int)(inProdInfo.ReadyTime.Value.ToDateTimeFromJavaMilliseconds() - inProdInfo.StartTime.Value.ToDateTimeFromJavaMilliseconds()).TotalSeconds;
                        // Production time is ReadyTime minus StartTime. The second figure is
                        // server time minus the start implied by ReadyTime and the item's
                        // configured duration. Example: a 600-second item whose ReadyTime is 200
                        // seconds after server time gives 400.
                        int serverTimeAfterSkip = !inProdInfo.ReadyTime.HasValue ?  0 : (int)(PlayFabCtrl.ServerTime - (inProdInfo.ReadyTime.Value - wShopInfo.ItemInfo.TimeSeconds * 1000).ToDateTimeFromJavaMilliseconds()).TotalSeconds;
                        // The slot is reported one-based, and the category label is chosen by
                        // IsChipItem.
                        Core.Metrica.Metrica.ReportEventWorkshopCraftFinish(PlayerData.Level, wShopInfo.SlotIndex + 1, wShopInfo.ItemId, wShopInfo.IsChipItem ? "чип" : "ресурс", productionCountInSeconds, serverTimeAfterSkip);
                    }
                }
            }
            catch (Exception ex)
            {
                Core.Debug.LogErrorAnalytics("Обосралась анальная аналитика, честно и хуй с ней" + ex.Message);
            }
        }
        #endregion
    }
}
