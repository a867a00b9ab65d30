/*
 * Runs the lobby carousel of offer banners and shows the price, old price and bonus labels for the
 * banner on screen. Each offer refresh destroys the old banners, adds a banner for every offer
 * that passes NeedShowBanner, sorts them by name, rebuilds the page dots and shows the info for
 * page 0. Every LateUpdate, the timer moves to the next page after bannerChangeDelay seconds,
 * unless the user is dragging or the offers pop-up is open. The price labels are then synced
 * whenever the page differs from the last one shown.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using PlayFab.Json;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace UI.UGUI.Offers
{
    public class OfferLobbyBannerHolder : MonoBehaviour
    {
        [SerializeField]
        GameObject panel;

        [SerializeField]
        GameObject paginationsContainer;
        [SerializeField]
        GameObject bannePrefab;
        [SerializeField]
        GameObject paginationPrefab;
        [SerializeField]
        HorizontalScrollSnap scrollSnap;

        [SerializeField]
        private Text oldPrice;
        [SerializeField]
        private Text currentPrice;
        [SerializeField]
        private Text bonusValue;

        [SerializeField]
        GameObject offersContainer;

        [SerializeField]
        private float bannerChangeDelay = 5;
        /// <summary>
        /// Seconds since the last page change; it is reset by drags, by manual and auto changes,
        /// and while the offers pop-up is open.
        /// </summary>
        private Single currentTimer;
        /// <summary>
        /// True between the start and the end of a drag, so auto-advance does not fight the user.
        /// </summary>
        private Boolean lockAutoChange;

        
        /// <summary>
        /// Page whose prices are on the labels now; it is compared with CurrentPage each frame to
        /// detect swipes.
        /// </summary>
        private Int32 savedOfferIndex;
        private OfferBannerHandler showedOfferInfo;
        /// <summary>
        /// One entry per created banner, in the order they were added; its count drives the page
        /// dots and the wrap-around.
        /// </summary>
        List<OfferBannerHandler> showedBannerHandlers = new List<OfferBannerHandler>();

        #region Unity Events

        [UsedImplicitly]
        protected void Start()
        {
            // Banners are built before subscribing, so the first refresh runs once even if the
            // event has already fired.
            OnRefreshOffers();
            AddListeners();
        }
            
        [UsedImplicitly]
        protected void OnDestroy()
        {
            RemoveListeners();
        }

        #endregion

        private void AddListeners()
        {
            PlayFabOffersCtrl.OnRefreshOffers += OnRefreshOffers;
            
            var pointerDownEntry = new EventTrigger.Entry
            {
                eventID = EventTriggerType.BeginDrag
            };
            pointerDownEntry.callback.AddListener(OnBeginDrag);
            // Both drag entries are added to the scroll snap's own EventTrigger.
            scrollSnap.GetComponent<EventTrigger>().triggers.Add(pointerDownEntry);

            var pointerUpEntry = new EventTrigger.Entry
            {
                eventID = EventTriggerType.EndDrag
            };
            pointerUpEntry.callback.AddListener(OnEndDrag);
            scrollSnap.GetComponent<EventTrigger>().triggers.Add(pointerUpEntry);
        }
        
        
        private void RemoveListeners()
        {
            PlayFabOffersCtrl.OnRefreshOffers -= OnRefreshOffers;
        }

        private void OnBeginDrag(BaseEventData data)
        {
            currentTimer = 0;
            lockAutoChange = true;
        }
        
        private void OnEndDrag(BaseEventData data)
        {
            currentTimer = 0;
            lockAutoChange = false;
        }

        #region Refresh Info
        private void LateUpdate()
        {
            RefreshCurrentBanner();
            RefreshCurrentOfferInfo();
        }

        private void RefreshCurrentOfferInfo()
        {
            Int32 savedOffer = scrollSnap.CurrentPage;
            if (savedOffer == savedOfferIndex)
                return;
            
            ConfigureBannerInfo(savedOffer);
        }
        
        


        private void RefreshCurrentBanner()
        {
            // With zero or one banner there is nothing to rotate to.
            if (showedBannerHandlers.Count <= 1) return;

            if (WindowManager.GetWindow<OffersPopupPanel>().IsOpened)
            {
                currentTimer = 0;
                return;
            }

            if (!lockAutoChange)
            {
                // The timer only runs while no drag is in progress.
                currentTimer += Time.deltaTime;

                if (currentTimer > bannerChangeDelay)
                {
                    currentTimer = 0;
                    ShowNextBanner();
                }
            }
        }


        private void ShowNextBanner()
        {
            // Wraps to the first page: with 3 banners, page 2 goes to (2 + 1) % 3 = 0.
            Int32 handlerIndex = (scrollSnap.CurrentPage + 1) % showedBannerHandlers.Count;

            scrollSnap.ChangePage(handlerIndex);
            // The labels are set right away, so savedOfferIndex already matches when
            // RefreshCurrentOfferInfo runs in the same frame.
            ConfigureBannerInfo(handlerIndex);
        }
        
        #endregion

        #region Show Offer Banners

        private void OnRefreshOffers()
        {
            ClearOldBanners();

            // The panel is shown before banners are added and hidden again below if none qualify.
            panel.SetActiveSafe(true);

            // пройдем по всем офферам у которых есть баннеры
            foreach (KeyValuePair<string,JsonObject> offerInfo in PlayFabOffersCtrl.Offers)
            {
                if (!offerInfo.Value.NeedShowBanner())
                    continue;

                AddOfferBanner(offerInfo.Value);
            }

            // Sorting by name puts the banners in priority order, because each banner's name is
            // its priority followed by its id.
            offersContainer.SortChilds();

            if (showedBannerHandlers.Count <= 0)
            {
                panel.SetActiveSafe(false);
                return;
            }

            UpdatePaginations();

            // The layout is refreshed after all children are added and sorted.
            scrollSnap.UpdateLayout();

            ConfigureBannerInfo(0);
        }
        
        private void ClearOldBanners()
        {
            // RemoveAllChildren passes back the detached objects, which are then destroyed here.
            scrollSnap.RemoveAllChildren(out GameObject[] oldChildren);
            foreach (GameObject oldChild in oldChildren)
                Destroy(oldChild);
            
            showedBannerHandlers.Clear();
        }


        private void AddOfferBanner(JsonObject offer)
        {
            if (offer == null)
                return;

            GameObject bannerObject = Instantiate(bannePrefab);
            var bannerHandler = bannerObject.GetComponent<OfferBannerHandler>();
            // The handler is added to the list even when GetComponent finds none.
            bannerHandler?.SetOffer(offer);
                
            showedBannerHandlers.Add(bannerHandler);

            scrollSnap.AddChild(bannerObject);
        }


        private void UpdatePaginations()
        {
            // отчищаем вое пагинации
            foreach (Transform paginationTransform in paginationsContainer.GetChildList())
            {
                Component uiElement = paginationTransform;
                // Destroy is deferred until the end of the frame, so detaching first removes the
                // old dot from the container's children at once.
                uiElement.transform.parent = null;
                Destroy(uiElement.gameObject);
            }
            
            for (int i = 0; i < showedBannerHandlers.Count; i++)
                UIHelper.AddChild(paginationsContainer, paginationPrefab);

            // Page dots are shown only when there are two or more banners.
            paginationsContainer.SetActive(showedBannerHandlers.Count > 1);
        }

        #endregion


        private void ConfigureBannerInfo(int handlerIndex)
        {
            // An out-of-range page changes nothing and leaves savedOfferIndex unchanged.
            if (handlerIndex < 0 || handlerIndex >= showedBannerHandlers.Count)
            {
                return;
            }
            // сейчас есть 2 массива: offers для баннеров (из него берем сохраненный OfferUi и  OfferUIInfo офферов который нам нужен
            // отображаемый офер можен отличаться от офера баннера так как баннер мог обновиться офер нет
            
            // так то пока нужно только для цены и старой цены
            OfferUIInfo? offerUiInfo = default;
            // After sorting, the child order can differ from the list order, so the page index is
            // first resolved through the container's children. The list entry is used only as a
            // fallback.
            Transform offerTransform = offersContainer.transform.GetChild(handlerIndex);
            if (offerTransform != null)
            {
                OfferBannerHandler bannerHandler = offerTransform.GetComponent<OfferBannerHandler>();
                if (bannerHandler != null)
                {
                    offerUiInfo = bannerHandler.SavedOfferUIInfo;
                }
            }

            if (offerUiInfo == null)
            {
                Core.Debug.LogError("Что то не так с офферами вы баннерах. Не смог найти нужный");
                offerUiInfo = showedBannerHandlers[handlerIndex].SavedOfferUIInfo;
            }
                    

            savedOfferIndex = handlerIndex;
            
            currentPrice.text = offerUiInfo.Value.GetFormatedPrice();

            // The old price and the bonus are shown only when OldPrice is not zero, using a small
            // tolerance for float values.
            oldPrice.enabled = Math.Abs(offerUiInfo.Value.OldPrice) > 1e-05f;
            bonusValue.enabled = oldPrice.enabled;
            
            if (oldPrice.enabled)
            {
                oldPrice.text = offerUiInfo.Value.GetFormattedOldPrice();
                // For example, an old price of 200 and a price of 100 give a bonus of 100.
                bonusValue.text = OffersConfigureHelper.GetBonusValue(offerUiInfo.Value).ToString();
            }
        }
    }
}
