/*
 * Popup window that shows the offer sets queued by OffersPopupCtrl one after another. ShowWindow
 * opens the panel, and ShowNextAvailableOffers takes the next non-empty set, first starting the
 * cooldown of the type shown before it. When the queue runs out or any shown offer expires,
 * HideWindow closes it, releases the controller's configuration and restarts the all-offers
 * cooldown. Offer refreshes remove handlers whose offers are gone and move on once none are left,
 * and ShowState tells the window manager whether to show it.
 */
using System;
using System.Collections.Generic;
using PlayFab.Json;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI.Offers
{
    public class OffersPopupPanel : MonoBehaviour, IManageableWindow
    {
        [SerializeField] private GameObject offerPrefab;
        [SerializeField] private GameObject offersContainer;
        [SerializeField] private GameObject panel;
        [SerializeField] private Text titleText;


        [SerializeField]
        [Header("Manageable Window settings")]
        protected string windowId;
        [SerializeField] protected WindowShowMoment showMoment;
        [SerializeField] protected int windowPriority;
        [SerializeField] protected int maxWindowsStackSizeToShow;
        protected Action<IManageableWindow> onWindowClose;

        /// <summary>
        /// Set by the first ShowWindow and never cleared by this class.
        /// </summary>
        public static bool FirstPopupShowed { get; private set; }
        public bool IsOpened { get; private set; }

        private List<OfferUIHandler> showedOffers = new List<OfferUIHandler>();
        /// <summary>
        /// Type of the set on screen; TryRefreshCooldown stamps its cooldown and clears it, so each
        /// shown type is stamped once.
        /// </summary>
        private ShowedOfferType? lastShowedOfferType;

        public void ShowWindow()
        {
            // Auto counting is left alone while the window manager is processing popup windows.
            if (!WindowManager.PopupWindowsInProcessing)
                CurrencyDisplay.EnableAutoCounting(false);

            PlayFabOffersCtrl.RefreshOffersLocally();

            WindowManager.FakePushPanel(PanelType.OffersPopupPanel);
            FirstPopupShowed = true;
            IsOpened = true;
            panel.SetActive(true);
            ShowNextAvailableOffers();
        }

        public void ShowNextAvailableOffers()
        {
            // Stamping before taking the next set means a type's cooldown starts when the popup
            // moves past it.
            TryRefreshCooldown();

            if (!OffersPopupCtrl.CanShowNextOffers)
            {
                HideWindow();
                return;
            }

            // Read before GetNextOffersSet dequeues, because afterwards NextOffersType would name
            // the following type.
            lastShowedOfferType = OffersPopupCtrl.NextOffersType;
            var offers = OffersPopupCtrl.GetNextOffersSet();
            if (offers == null || offers.Count <= 0)
            {
                // Null or empty sets are skipped; each call dequeues one type, so the recursion
                // ends when the queue empties.
                ShowNextAvailableOffers();
                return;
            }

            ConfigureUI(offers);
        }

        public void HideWindow()
        {
            if (!WindowManager.PopupWindowsInProcessing)
                CurrencyDisplay.EnableAutoCounting(true);

            IsOpened = false;
            ClearOffers();
            WindowManager.FakePopPanel(PanelType.OffersPopupPanel);
            panel.SetActive(false);
            onWindowClose?.Invoke(this);

            // Stamps the cooldown of the set still on screen, which ShowNextAvailableOffers did
            // not get to.
            TryRefreshCooldown();
            PlayFabOffersCtrl.RefreshOffersLocally();

            // Unlocking here lets ConfigureForPopup build a new queue before the next popup.
            OffersPopupCtrl.UnlockConfiguration();
            OffersPopupCtrl.RefreshAllOffersCooldown();
        }

        private void ConfigureUI(List<JsonObject> offers)
        {
            ClearOffers();

            if (offers == null)
                return;

            foreach (var offer in offers)
            {
                OfferUIHandler createdOffer = OffersConfigureHelper.CreateSlotsForOffer(offer, offersContainer, offerPrefab);
                // Unity's bool conversion treats null and destroyed objects as false.
                if (!createdOffer)
                    continue;

                OfferUIInfo offerUIInfo = OffersConfigureHelper.GetOfferUIInfoFromOfferJson(offer);
                createdOffer.ConfigureOfferUI(offerUIInfo);
                showedOffers.Add(createdOffer);

                createdOffer.SetCustomScale(new Vector3(0.95f, 0.95f, 0.95f));
            }

            string titleDescription = OffersConfigureHelper.GetTitleDescription(lastShowedOfferType ?? ShowedOfferType.Common);
            titleText.text = titleDescription;

            // If no handler could be created, this moves on to the next set.
            RefreshShowedOffers();
            
            LayoutRebuilder.ForceRebuildLayoutImmediate(offersContainer.GetComponent<RectTransform>());
        }

        private void TryRefreshCooldown()
        {
            if (lastShowedOfferType.HasValue)
            {
                OffersPopupCtrl.RefreshCooldown(lastShowedOfferType.Value);
                lastShowedOfferType = null;
            }
        }

        private void ClearOffers()
        {
            // Destroys every child of the container, not only tracked handlers.
            offersContainer.DestroyAllChilds();
            showedOffers.Clear();
        }

        #region Manageable Window

        public string WindowId => windowId;
        public WindowShowMoment ShowMoment => showMoment;
        public int WindowPriority => windowPriority;
        public int MaxWindowsStackSizeToShow => maxWindowsStackSizeToShow;
        public System.Action<IManageableWindow> OnWindowClose { get => onWindowClose; set => onWindowClose = value; }

        public WindowShowState ShowState
        {
            get
            {
                // All three must hold: popups allowed, a queue configured, and at least one type
                // passing its checks.
                if (OffersPopupCtrl.CanShowOffresPopups)
                    if (OffersPopupCtrl.Configured)
                        if (OffersPopupCtrl.CanShowAnyOfferInPopupByCooldown())
                            return WindowShowState.ShouldBeShown;

                return WindowShowState.ShouldBeNotShown;
            }
        }

        #endregion

        #region UnityMessages

        private void Awake()
        {
            PlayFabOffersCtrl.OnRefreshOffers += OnRefreshOffers;
        }

        private void OnDestroy()
        {
            PlayFabOffersCtrl.OnRefreshOffers -= OnRefreshOffers;
        }

        private void Update()
        {
            // One expired offer closes the whole window; break is needed because HideWindow clears
            // showedOffers, and continuing the foreach would throw.
            foreach (OfferUIHandler offer in showedOffers)
            {
                if (offer.IsOfferExpired())
                {
                    HideWindow();
                    break;
                }
            }
        }

        private void OnRefreshOffers()
        {
            if (!IsOpened)
                return;

            // Handlers are collected first because removing from showedOffers inside the foreach
            // would throw.
            List<OfferUIHandler> offersForDestroying = new List<OfferUIHandler>();
            foreach (var offer in showedOffers)
                if (!PlayFabOffersCtrl.ContainsOfferWithId(offer.OfferId))
                    offersForDestroying.Add(offer);

            foreach (var offer in offersForDestroying)
            {
                showedOffers.Remove(offer);
                Destroy(offer.gameObject);
            }

            // When every shown offer is gone, the next queued set is shown, or the window hides.
            RefreshShowedOffers();
        }

        #endregion

        private void RefreshShowedOffers()
        {
            if (showedOffers.Count <= 0)
                ShowNextAvailableOffers();
        }

        private void SubmitShowedCommons(List<JsonObject> offers)
        {
            if (lastShowedOfferType.HasValue && lastShowedOfferType.Value == ShowedOfferType.Common)
            {
                List<string> showedOffersIds = new List<string>();
                foreach (var offer in offers)
                {
                    string id = offer.ArrGet<string>("id");
                    if (id != null)
                        showedOffersIds.Add(id);
                }

                PlayFabOffersCtrl.ShowedPopupCommonOffers(showedOffersIds);
            }
        }
    }
}
