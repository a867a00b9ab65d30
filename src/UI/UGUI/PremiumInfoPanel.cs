/*
 * Builds and maintains a premium-offers panel. When shown, it reads a catalog and adds one element
 * for each premium item tagged for the shop and android that does not have a handler yet. Each
 * element's buy click creates a shop purchase ticket. Description elements are built once in Awake
 * from configured keys. The handler list is shared state: purchaser initialization refreshes the
 * price of every handler in it, and logout empties it and prunes the container so the next show
 * rebuilds the elements.
 */
using System.Collections.Generic;
using UnityEngine;
using PlayFab.ClientModels;
using System;
using Network.Purchases.PurchaseManagers;
using Network.Purchases;
using SolleTia.BackEnd;
using System.Linq;

namespace UI.UGUI
{
    public class PremiumInfoPanel : MonoBehaviour
    {
        [SerializeField] UI.UGUI.Configs.PremiumDescriptionsInfo descriptionsInfo;
        [SerializeField] GameObject premiumPrefab;
        [SerializeField] GameObject premiumsContainer;
        [SerializeField] GameObject descriptionPrefab;
        [SerializeField] GameObject descriptionsContainer;
        [SerializeField] AdsButton premiumAdsButton;
        public AdsButton PremiumAdsButton => premiumAdsButton;
        /// <summary>
        /// Handlers created so far. ShowAllPremiumObjects matches against their Id to avoid
        /// duplicate elements on repeated shows.
        /// </summary>
        private List<PremiumUIHandler> premiumHandlers = new List<PremiumUIHandler>();

        protected void Awake()
        {
            // Subscriptions to these static events are removed in OnDestroy.
            PurchaseModule.OnInitializeCallback += OnInitializePurchaser;
            PlayFabLoginCtrl.onLogOut += OnLogOut;
            OnInitializePurchaser();
            CreateDescriptions();
        }

        protected void OnDestroy()
        {
            PurchaseModule.OnInitializeCallback -= OnInitializePurchaser;
            PlayFabLoginCtrl.onLogOut -= OnLogOut;
        }

        public void ShowPremiumPanel()
        {
            gameObject.SetActive(true);
            ShowAllPremiumObjects();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        private void ShowAllPremiumObjects()
        {
            List<CatalogItem> catalogItems = PlayFabCatalogsCtrl.GetCatalog("5").ToList();
            foreach (CatalogItem catalogItem in catalogItems)
            {
                // Items with null Tags are skipped before Contains is called on them.
                if (catalogItem.ItemClass == "premium" && catalogItem.Tags != null)
                {
                    bool shopTag = catalogItem.Tags.Contains("shop-prem");
                    bool androidTag = catalogItem.Tags.Contains("android");
                    PremiumUIHandler existingHandler = premiumHandlers.FirstOrDefault(handler => { return handler.Id == catalogItem.ItemId; });
                    if (shopTag && androidTag && existingHandler == null)
                    {
                        GameObject premiumElement_ = UIHelper.AddChild(premiumsContainer, premiumPrefab);
                        PremiumUIHandler premiumHandler = premiumElement_.GetComponent<PremiumUIHandler>();
                        // A child whose prefab lacks a handler stays in the container but is
                        // neither initialized nor tracked.
                        if (premiumHandler != null)
                        {
                            premiumHandler.Initialize(catalogItem, OnClickBuyPremium);
                            premiumHandlers.Add(premiumHandler);
                        }

                    }

                    
                }
            }

            premiumsContainer.SortChilds();
            // After sorting, the ads button is moved to first place among its parent's children.
            premiumAdsButton.transform.SetSiblingIndex(0);
        }

        void CreateDescriptions()
        {
            // Existing children are removed first, so calling this again does not duplicate
            // descriptions.
            descriptionsContainer.DestroyAllChilds();
            foreach (string description in descriptionsInfo.DescriptionKeys)
            {
                GameObject premiumDescriptionElement_ = UIHelper.AddChild(descriptionsContainer, descriptionPrefab);
                premiumDescriptionElement_?.GetComponent<PremiumDescriptionElement>()?.SetDescription(description);
            }
        }
        private void OnClickBuyPremium(string premiumId)
        {
            // Clicks are ignored until the purchaser is ready, and also when the id is null or
            // empty.
            if (!PurchaseModule.IsPurchaserReady || string.IsNullOrEmpty(premiumId)) return;
            SmartPurchasableItemManager.CreateBuyTicket(premiumId, PurchaseTicket.TicketType.Shop);
        }

        private void OnInitializePurchaser()
        {
            foreach (PremiumUIHandler premiumUIHandler in premiumHandlers)
            {
                premiumUIHandler?.RefreshPrice();
        }   
        }

        private void OnLogOut()
        {
            // Clearing the list lets the next ShowAllPremiumObjects recreate elements. The
            // predicate picks children by whether they carry a PremiumUIHandler.
            premiumHandlers.Clear();
            premiumsContainer.DestroyAllChilds((GameObject destroyedGameObject) => {
                return destroyedGameObject.GetComponent<PremiumUIHandler>() == null;
            });
        }
    }
}
