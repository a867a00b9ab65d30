/*
 * Shows the shop's offers list, keeping one on-screen OfferUIHandler per offer id from
 * PlayFabOffersCtrl.Offers. Show rebuilds offers locally, runs Refresh to add, update or drop
 * handlers, then scrolls to a target set beforehand through the static SetScrollTarget. Refresh
 * also runs on OnRefreshOffers while the panel is active, and Update drops handlers whose offers
 * have expired. The static instance, set in Awake and cleared in OnDestroy, lets Showed answer
 * without a panel reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.Json;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI.Offers
{
    public class OffersPanel : MonoBehaviour
    {
        /// <summary>
        /// True only while a panel exists and its GameObject is active; false before Awake and
        /// after OnDestroy.
        /// </summary>
        public static bool Showed => instance != null && instance.gameObject.activeSelf;

        public static Action<bool> OnWaitForBuyOfferStatusChanged;

        [SerializeField] private GameObject offerPrefab;
        [SerializeField] private GameObject offersContainer;
        [SerializeField] private GameObject offersScrollView;
        [SerializeField] private Text noOffersText;
        [SerializeField] private Text titleText;
        [SerializeField] private GameObject topLine;
        [SerializeField] private ScrollRect scrollRect;

        /// <summary>
        /// Handlers on screen, at most one per offer id because Refresh reuses an existing handler
        /// before creating a new one.
        /// </summary>
        private List<OfferUIHandler> showedOffers = new List<OfferUIHandler>();

        private static OffersPanel instance;
        /// <summary>
        /// Static so it can be set before the panel is shown; Show uses it once and then clears it.
        /// </summary>
        private static string scrollTargetOfferId;
        private static bool needRefresh;

        public static void SetScrollTarget(string offerId)
        {
            scrollTargetOfferId = offerId;
        }

        public void Show()
        {
            offersScrollView.SetActive(true);

            PlayFabOffersCtrl.RefreshOffersLocally();

            // Scrolling after Refresh means the target's handler already exists and the layout has
            // been rebuilt, so its position is final.
            Refresh();

            ScrollToTarget(scrollTargetOfferId);
            // Cleared so a later Show without a new target scrolls to the first offer instead.
            scrollTargetOfferId = null;
        }

        public void ShowedOffers()
        {
            // Reports the offers as seen only when at least one is on screen.
            if (showedOffers.Count > 0)
                PlayFabOffersCtrl.ShowedAllOffers();
        }

        public void Hide()
        {
            // Handlers are kept, so the next Show updates them in place instead of recreating
            // them.
            offersScrollView.SetActive(false);

            noOffersText.enabled = false;
            topLine.SetActive(false);
            titleText.enabled = false;
        }

        private void Refresh()
        {
            // Ids seen in this pass; a handler whose id is missing afterwards belongs to an offer
            // no longer in the dictionary.
            List<string> offersIds = new List<string>();

            titleText.text = OffersConfigureHelper.GetTitleDescription(ShowedOfferType.Common);

            foreach (var offer in PlayFabOffersCtrl.Offers)
            {
                if (!OffersConfigureHelper.NeedShowOffer(offer.Value))
                {
                    TryRemoveOffer(offer.Key);
                    continue;
                }

                offersIds.Add(offer.Key);

                OfferUIHandler showedOffer = showedOffers.FirstOrDefault(oneShowedOffer => oneShowedOffer.OfferId == offer.Key);
                // An existing handler only gets its counters updated, so no offer is displayed
                // twice.
                if (showedOffer != null)
                {
                    OffersConfigureHelper.UpdateOfferCounters(offer.Value, showedOffer);
                    continue;
                }

                OfferUIHandler createdOffer = OffersConfigureHelper.CreateSlotsForOffer(offer.Value, offersContainer, offerPrefab);
                // Unity's bool conversion treats null and destroyed objects as false, so a failed
                // creation is skipped and never tracked.
                if (!createdOffer)
                    continue;

                OfferUIInfo offerUIInfo = OffersConfigureHelper.GetOfferUIInfoFromOfferJson(offer.Value);
                createdOffer.ConfigureOfferUI(offerUIInfo);
                showedOffers.Add(createdOffer);
                createdOffer.OnDestroyUiOfferHandler += OnDestroyUiOfferHandler;
            }

            // ClearOffer removes from the list, shifting the next handler into index i, so i is
            // stepped back. Example: with [A, B, C] and A stale, A goes at i = 0, B moves to 0,
            // and i-- then i++ checks B.
            for (int i = 0; i < showedOffers.Count; i++)
            {
                if (!offersIds.Contains(showedOffers[i].OfferId))
                {
                    ClearOffer(showedOffers[i]);
                    i--;
                }
            }

            offersContainer.SortChilds();

            // Header and empty-state visibility change only while the shop's offers category is
            // selected; otherwise they keep their current state.
            if (ShopPanel.OffersCategorySelected)
            {
                noOffersText.enabled = showedOffers.Count <= 0;
                titleText.enabled = showedOffers.Count > 0;
                topLine.SetActive(showedOffers.Count > 0);
            }

            // Forces layout now so handler positions are final before ScrollToTarget measures them
            // in Show.
            LayoutRebuilder.ForceRebuildLayoutImmediate(offersContainer.GetComponent<RectTransform>());
            needRefresh = false;
        }

        private void OnDestroyUiOfferHandler(OfferUIHandler offerUiHandler)
        {
            TryRemoveOffer(offerUiHandler.OfferId);
        }

        private void TryRemoveOffer(string offerId)
        {
            OfferUIHandler showedOffer = showedOffers.FirstOrDefault(offer => offer.OfferId == offerId);
            ClearOffer(showedOffer);
        }

        private void ClearOffer(OfferUIHandler offerUiHandler)
        {
            // A null handler is ignored, so TryRemoveOffer with an unknown id does nothing.
            if (offerUiHandler != null)
            {
                Destroy(offerUiHandler.gameObject);
                showedOffers.Remove(offerUiHandler);
            }
        }

        private void Awake()
        {
            instance = this;
            PlayFabOffersCtrl.OnRefreshOffers += OnOffersDataRefresh;
        }

        private void OnDestroy()
        {
            PlayFabOffersCtrl.OnRefreshOffers -= OnOffersDataRefresh;
            instance = null;
        }

        private void Update()
        {
            if (gameObject == null || !gameObject.activeSelf)
                return;

            // Expired handlers are removed every frame; i is stepped back after each removal for
            // the same reason as in Refresh.
            for (int i = 0; i < showedOffers.Count; i++)
            {
                if (showedOffers[i].IsOfferExpired())
                {
                    ClearOffer(showedOffers[i]);
                    i--;
                }
            }
        }

        private void OnOffersDataRefresh()
        {
            // While the panel is inactive and no refresh is pending, updates are skipped; Show
            // calls Refresh itself.
            if (gameObject.activeSelf || needRefresh)
                Refresh();
        }

        private void ScrollToTarget(string targetOfferId)
        {
            // An empty target, or one with no handler on screen, falls back to the first offer.
            if (string.IsNullOrEmpty(targetOfferId))
            {
                ScrollToFirst();
                return;
            }

            OfferUIHandler offer = showedOffers.FirstOrDefault(handler => handler.OfferId == scrollTargetOfferId);
            if (offer == null)
            {
                ScrollToFirst();
                return;
            }

            scrollRect.ScrollToCenter(offer.GetComponent<RectTransform>());
        }

        private void ScrollToFirst()
        {
            offersScrollView.GetComponent<ScrollRectHorizontalWithScrollOnTapContent>().ScrollTo(0);
        }
    }
}
