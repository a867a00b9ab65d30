/*
 * Keeps the player's offers in static state built from PlayFab user read-only data and from cloud
 * script results, and raises OnRefreshOffers when that data changes. Update requests a server
 * refresh whenever the offers data reports that one is needed. A coroutine periodically decides
 * whether to configure and open the offers popup. Purchase and "offers shown" calls go through
 * cloud script functions whose results carry new offer data. That data is parsed by
 * ParseOffersInfo, which replaces the shared data object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using JetBrains.Annotations;
using SolleTia.BackEnd;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;

using Core;

using UnityEngine;
using Debug = Core.Debug;

namespace UI.UGUI.Offers
{
    using Network.Purchases.PurchaseManagers;
    public class PlayFabOffersCtrl : MonoBehaviour
    {
        /// <summary>
        /// Raised after RefreshOffersLocally and after ParseOffersInfo installs new data.
        /// </summary>
        public static Action OnRefreshOffers;

        public const string PAY_CURRENCY_IAP = "IAP";
        
        /// <summary>
        /// The name under which the popup checker coroutine is registered, so that Awake and
        /// OnDestroy start and stop the same routine.
        /// </summary>
        private const string POPUP_CHECKER_ROUTINE = "offersPopupChecker";

        [SerializeField] private float checkPopupTimeout = 1f;

        public static Dictionary<string, JsonObject> Offers => readOnlyDataOffersInfo.Offers;

        public static OffersCooldowns OffersCooldowns => offersCooldowns;

        /// <summary>
        /// Allows only one refreshUserOffers call in flight. Update and PopupChecker also skip
        /// their work while it is set.
        /// </summary>
        private static bool refreshRequestInProgress;
        private static ReadOnlyDataOffersInfo readOnlyDataOffersInfo = new ReadOnlyDataOffersInfo();

        private static OffersCooldowns offersCooldowns = new OffersCooldowns();

        /// <summary>
        /// The last offers JSON string that was parsed. ParseOffersInfo skips an identical payload.
        /// </summary>
        private static string lastOffersDataString;

        public static bool ContainsOfferWithId(string offerId)
        {
            return Offers.ContainsKey(offerId);
        }

        /// <summary>
        /// Only configures the popup. PopupChecker calls TryShowPopup on a later tick if
        /// OffersPopupCtrl.Configured reports true and its other conditions hold.
        /// </summary>
        public static void TryShowPopupOffers()
        {
            if (OffersPopupCtrl.CanShowOffresPopups)
            {
                OffersPopupCtrl.ConfigureForPopup(OffersPopupConfiguration.CurrencyAndContent, CooldownPolicy.Consider);
            }
        }

        [UsedImplicitly]
        private void Awake()
        {
            PlayFabLoginCtrl.onLogOut += OnLogOut;
            PlayFabUserInfoCtrl.onUpdateReadOnlyData += OnUpdateReadOnlyData;
            PlayFabTitleDataCtrl.OnTitleDataKeysUpdated += OnTitleDataKeysUpdated;

            PurchasableItemsManager.BuyCallBack += PurchasableItemsManagerOnBuyCallBack;
            UnlockableItemsManager.OnPlayerItemsChanged += OnPlayerItemsChanged;

            // Each subscription made here is removed in OnDestroy.
            SharedSingletons.CoroutinesController.StartSingletonCoroutine(POPUP_CHECKER_ROUTINE, PopupChecker());
        }

        private void OnTitleDataKeysUpdated(Dictionary<string, string> changedKeys)
        {
            if (changedKeys.ContainsKey("offerCooldowns"))
            {
                // Replaces the cooldowns object wholesale with the one deserialized from the
                // changed key's string value.
                offersCooldowns = PlayFabSimpleJson.DeserializeObject<OffersCooldowns>(changedKeys["offerCooldowns"]);
            }
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            PlayFabLoginCtrl.onLogOut -= OnLogOut;
            PlayFabUserInfoCtrl.onUpdateReadOnlyData -= OnUpdateReadOnlyData;
            PlayFabTitleDataCtrl.OnTitleDataKeysUpdated -= OnTitleDataKeysUpdated;

            PurchasableItemsManager.BuyCallBack -= PurchasableItemsManagerOnBuyCallBack;
            UnlockableItemsManager.OnPlayerItemsChanged -= OnPlayerItemsChanged;
            // The offer fields are static and outlive this component, so destroying it resets them
            // through the log-out path.
            OnLogOut();

            if (SharedSingletons.CoroutinesController)
            {
                SharedSingletons.CoroutinesController.StopSingletonCoroutine(POPUP_CHECKER_ROUTINE);
            }
        }

        private void PurchasableItemsManagerOnBuyCallBack(bool result, string itemId)
        {
            RefreshOffersLocally();
        }

        private void OnPlayerItemsChanged(List<PlayerUnlockItem> playerUnlockItems)
        {
            RefreshOffersLocally();
        }

        public static void RefreshOffersLocally()
        {
            readOnlyDataOffersInfo.RefreshOffersList();
            OnRefreshOffers?.Invoke();
        }

        [UsedImplicitly]
        private void Update()
        {
            if (refreshRequestInProgress)
            {
                return;
            }

            // Polled every frame. Once a request starts, the in-progress flag keeps this from
            // sending another one until its callback clears the flag.
            if (readOnlyDataOffersInfo.NeedRefreshCyclicOffers || readOnlyDataOffersInfo.NeedRefreshCommonOffers)
            {
                UpdateOffers();
            }
        }

        /// <summary>
        /// Every checkPopupTimeout seconds the loop runs a chain of checks, and any failing check
        /// skips to the next tick. If a popup is already configured, it is shown unless already
        /// open. Otherwise a random cyclic offer is configured and shown.
        /// </summary>
        IEnumerator PopupChecker()
        {
            while (true)
            {
                yield return new WaitForSeconds(checkPopupTimeout);
                if (refreshRequestInProgress)
                {
                    continue;
                }

                if (WindowManager.PopupWindowsInProcessing)
                {
                    continue;
                }

                if (OffersPopupCtrl.CanShowOffresPopups == false)
                {
                    continue;
                }

                if (OffersPopupCtrl.CanShowAnyOfferInPopupByCooldown() == false)
                {
                    continue;
                }

                if (GameState.ActiveState != GameState.State.InMenu)
                {
                    continue;
                }

                if (UIPanelsHandler.InLobby == false)
                {
                    continue;
                }

                var offersPanel = WindowManager.GetWindow<OffersPopupPanel>();
                var isPopupOpened = offersPanel.IsOpened;

                if (OffersPopupCtrl.Configured)
                {
                    if (!isPopupOpened)
                    {
                        OffersPopupCtrl.TryShowPopup();
                    }

                    continue;
                }

                if (!isPopupOpened)
                {
                    OffersPopupCtrl.ConfigureForPopup(OffersPopupConfiguration.RandomOneOfCyclic, CooldownPolicy.Consider);
                    OffersPopupCtrl.TryShowPopup();
                }


            }
        }

        private void OnUpdateReadOnlyData()
        {
            if (PlayFabUserInfoCtrl.userReadOnlyData.ContainsKey("offersInfo"))
            {
                // The record's Value is the offers JSON string.
                ParseOffersInfo(PlayFabUserInfoCtrl.userReadOnlyData["offersInfo"].Value);
            }
        }

        private void OnLogOut()
        {
            // Drops the previous player's offers and rebuilds the list from a fresh instance.
            readOnlyDataOffersInfo = new ReadOnlyDataOffersInfo();
            readOnlyDataOffersInfo.RefreshOffersList();
            // Cleared so that the next login's payload is parsed even if its text is identical.
            lastOffersDataString = null;
            OffersPopupCtrl.CanShowOffresPopups = false;
        }

        public static void UpdateOffers()
        {
            if (refreshRequestInProgress)
            {
                return;
            }

            // Set before sending the request and cleared in both the success and error callbacks.
            refreshRequestInProgress = true;

            var request = new ExecuteCloudScriptRequest()
            {
                FunctionName = "refreshUserOffers",
                SpecificRevision = 847
            };

            PlayFabClientAPI.ExecuteCloudScript(request, delegate(ExecuteCloudScriptResult result)
            {
                try
                {
                    var output = result.FunctionResult as JsonObject;
                    // Only the status "OK" leads to parsing. An exception while reading the
                    // result, such as a result that is not a JsonObject, is logged in the catch.
                    var boolResult = output["status"] as string;

                    if (boolResult == "OK")
                    {
                        TryParseOffersDataFromCloudScriptResult(result);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogErrorPlayFab("Offers, finish parse: " + result?.FunctionResult + " || " + result?.Error?.Message + " >>> " + result?.Error?.StackTrace + " ||" + e);
                    refreshRequestInProgress = false;
                }

                // Reached after either the try or the catch, so the flag is cleared whatever the
                // parse outcome.
                refreshRequestInProgress = false;
            }, delegate (PlayFabError playFabError)
            {
                PlayFabErrorCtrl.onError(playFabError);
                // Clearing the flag lets Update send the request again while the data still
                // reports a needed refresh.
                refreshRequestInProgress = false;
            });
        }

        public static void ShowedAllOffers()
        {
            // A null list means every offer that is not cyclic.
            ShowedOffers(null, false);
        }

        public static void ShowedPopupCommonOffers(List<string> offersIds)
        {
            ShowedOffers(offersIds, true);
        }

        private static void ShowedOffers(List<string> showedOffersIds, bool popup)
        {
            // A list passed in is used as it is; a new list is filled only in the null case, so
            // the caller's list is not added to.
            List<string> parametersOffers = showedOffersIds ?? new List<string>();

            if (showedOffersIds == null)
            {
                foreach (var offer in Offers.Values)
                {
                    if (OffersConfigureHelper.IsCyclicOffer(offer) == false)
                    {
                        parametersOffers.Add(offer["id"] as string);
                    }
                }
            }

            // With nothing to report, no metric is sent and no cloud script call is made.
            if (parametersOffers.Count <= 0)
            {
                return;
            }

            // Metrics are sent only for ids present in Offers, but the whole id list still goes to
            // the server.
            foreach (var offerId in Offers.Keys)
            {
                if (parametersOffers.Contains(offerId))
                {
                    var trackingInfo = OffersConfigureHelper.GetOfferUIInfoFromOfferJson(Offers[offerId]);
                    OffersConfigureHelper.MetricOffer(trackingInfo, "show");
                }
            }

            var request = new ExecuteCloudScriptRequest()
            {
                FunctionName = "showedUserOffersPassage",
                FunctionParameter = new { showedOffers = parametersOffers.ToArray(), popup },
                SpecificRevision = 847
            };

            PlayFabClientAPI.ExecuteCloudScript(request, delegate(ExecuteCloudScriptResult result)
            {
                try
                {
                    var output = result.FunctionResult as JsonObject;
                    var boolResult = output["status"] as string;

                    if (boolResult == "OK")
                    {
                        TryParseOffersDataFromCloudScriptResult(result);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogErrorPlayFab("Offers, finish parse: " + result.FunctionResult + " || " + e);
                }
            }, delegate (PlayFabError playFabError) { PlayFabErrorCtrl.onError(playFabError); });
        }

        /// <summary>
        /// The server receives the catalog item's ItemId as receiptJson, along with the offer id.
        /// On a PlayFab error only PlayFabErrorCtrl.onError runs and the callback is not invoked.
        /// </summary>
        public static void ExchangeOfferInapToItems(CatalogItem inapItem, string offerId, Action<bool> callback = null)
        {
            var request = new ExecuteCloudScriptRequest()
            {
                FunctionName = "buyedUserOfferByIAPEvent",
                FunctionParameter = new { receiptJson = inapItem.ItemId, offerId = offerId },
                SpecificRevision = 847
            };

            PlayFabClientAPI.ExecuteCloudScript(request, result => OnBougthOffer(result, callback), PlayFabErrorCtrl.onError);
        }

        public static void BuyOfferItemNoIap(string offerId, Action<bool> callback = null)
        {
            var request = new ExecuteCloudScriptRequest()
            {
                FunctionName = "buyUserOffer",
                FunctionParameter = new { targetUserOfferId = offerId },
                SpecificRevision = 847
            };

            PlayFabClientAPI.ExecuteCloudScript(request, result => OnBougthOffer(result, callback), PlayFabErrorCtrl.onError);
        }

        /// <summary>
        /// The callback gets true only when the status is "OK". In that case the offers are parsed
        /// first, so the callback already sees the new data, and inventory and user info refreshes
        /// follow. Any other status, a null result or an exception gives false.
        /// </summary>
        protected static void OnBougthOffer(ExecuteCloudScriptResult result, Action<bool> callback)
        {
            try
            {
                var output = result?.FunctionResult as JsonObject;
                var boolResult = output?["status"] as string;

                if (boolResult == "OK")
                {
                    TryParseOffersDataFromCloudScriptResult(result);

                    callback?.Invoke(true);

                    PlayFabInventoryCtrl.UpdateInventory();
                    PlayFabUserInfoCtrl.UpdateUserInfo();
                    return;

                }
            }
            catch (Exception e)
            {
                Debug.LogErrorPlayFab("Offers, finish parse: " + result?.FunctionResult + " || " + e);
            }
            callback?.Invoke(false);
        }
        
        /// <summary>
        /// Results without a userOffersData field leave the current offers unchanged.
        /// </summary>
        private static void TryParseOffersDataFromCloudScriptResult(ExecuteCloudScriptResult result)
        {
            if (result.FunctionResult != null)
            {
                var output = result.FunctionResult as JsonObject;
                if (output.ContainsKey("userOffersData"))
                {
                    // The field is converted to a string so that it goes through the same parse
                    // path as the read-only data.
                    ParseOffersInfo(output["userOffersData"].ToString());
                }
            }
        }

        private static void ParseOffersInfo(string offersString)
        {
            // Compares the whole string, so re-delivered identical data neither rebuilds the list
            // nor raises OnRefreshOffers.
            if (lastOffersDataString != offersString)
            {
                readOnlyDataOffersInfo = PlayFabSimpleJson.DeserializeObject<ReadOnlyDataOffersInfo>(offersString);
                readOnlyDataOffersInfo.RefreshOffersList();
                lastOffersDataString = offersString;
                OnRefreshOffers?.Invoke();
            }
        }
    }
}
