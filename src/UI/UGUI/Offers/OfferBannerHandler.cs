/*
 * Shows one offer banner in a lobby carousel and opens the shop scrolled to that offer when the
 * banner is clicked. SetOffer turns the offer JSON into a stored OfferUIInfo struct, then builds a
 * visual for the offer's first item entry. The GameObject is renamed to the offer's sorting name,
 * so sorting by child name orders the banners by priority. The banner is rebuilt on Awake and each
 * time the purchase module finishes initializing, but only if an offer was already stored. A
 * render-texture creator taken from a character visual is kept and released when the banner is
 * destroyed.
 */
using JetBrains.Annotations;
using Network.Purchases;
using SolleTia.BackEnd;
using SolleTia.BackEnd.Inventory;
using PlayFab.ClientModels;
using PlayFab.Json;
using System;
using UnityEngine;

namespace UI.UGUI.Offers
{
    public class OfferBannerHandler : MonoBehaviour
    {
        [SerializeField]
        BannerContentInfo[] bannersContentInfo;
        [SerializeField]
        GameObject graphicHolder;
        [SerializeField]
        GameObject characterRenderTextureHolder;

        public OfferUIInfo SavedOfferUIInfo { get; private set; }

        CharacterRenderTextureCreator characterRenderTextureCreator;
        
        public static Action SortBannerHandlers;
        
        /// <summary>
        /// Keeps the parsed info so that later rebuilds, clicks and the lobby holder's price labels
        /// all read the same snapshot.
        /// </summary>
        public void SetOffer(JsonObject offerJson)
        {
            SavedOfferUIInfo = OffersConfigureHelper.GetOfferUIInfoFromOfferJson(offerJson);
            ConfigureBanner(SavedOfferUIInfo);
        }

        public void OnClickBanner()
        {
            // The scroll target is set before the shop panel is pushed, so the shop has the offer
            // id when it opens.
            OffersPanel.SetScrollTarget(SavedOfferUIInfo.Id);
            WindowManager.PushPanel(PanelType.ShopPanel);
        }

        private void ConfigureBanner(OfferUIInfo offerUIInfo)
        {
            // Only the first entry of Items is drawn; any other items in the offer are not shown
            // on the banner.
            ShowContent(offerUIInfo.Items[0]);
            // The name is the four-digit priority followed by the id, for example priority 7 and
            // id "a1" give "0007a1", and this name is what child sorting uses.
            name = offerUIInfo.NameForSorting;
        }

        private void ShowContent(String itemParts)
        {
            // An entry has the form "part0:part1"; with fewer than two parts nothing is drawn.
            String[] itemId = itemParts.Split(':');
            if (itemId.Length < 2)
                return;

            // A leading "#" marks a currency: for "#coins:100" the currency id becomes "coins" and
            // the amount 100 is parsed from the second part.
            if (itemId[0].StartsWith("#"))
            {
                itemId[0] = itemId[0].Replace("#", "");
                GameObject visualaObj = UIFactory.CreateCurrencyVisual(itemId[0], Int32.Parse(itemId[1]), graphicHolder);
                visualaObj.transform.localScale = new Vector3(0.4f, 0.4f, 1);
                return;
            }
            
            // The literal "fake" in the first part selects an unlockable item, identified by the
            // second part.
            if (itemId[0] == "fake")
            {
                UIFactory.CreateUnlockableItem(itemId[1], graphicHolder);
                return;
            }

            // Any other entry is looked up in the PlayFab catalogs using both parts; if no item is
            // found the banner stays empty.
            CatalogItem catalogItem = PlayFabCatalogsCtrl.GetCatalogItem(itemId[0], itemId[1]);

            if (catalogItem == null)
                return;
            
            // Characters go under the render-texture holder and every other item under the plain
            // graphic holder.
            GameObject catalogItemObject = UIFactory.CreateItem
            (
                catalogItem, 
                catalogItem.IsCharacter() ? characterRenderTextureHolder : graphicHolder,
                UIFactory.GraphicType.Banners
            );

            if (catalogItem.IsGun())
                catalogItemObject.transform.localScale = new Vector3(1, 1, 1);

            // The creator is stored only when one exists, so OnDestroy releases it only for
            // visuals that have one.
            CharacterRenderTextureCreator textureCreator = catalogItemObject.GetComponent<CharacterRenderTextureCreator>();
            if(textureCreator != null)
                characterRenderTextureCreator = textureCreator;
        }

        [UsedImplicitly]
        protected void Awake()
        {
            OfferUIInfo emptyOfferIfo = default;
            // A default struct means SetOffer has not run yet. In that case the method returns
            // before subscribing to the purchaser callback, so OnInitializePurchaser is never
            // registered for this banner.
            if (emptyOfferIfo.Equals(SavedOfferUIInfo))
                return;
            ConfigureBanner(SavedOfferUIInfo);
            
            PurchaseModule.OnInitializeCallback += OnInitializePurchaser;
        }

        private void OnInitializePurchaser()
        {
            OfferUIInfo emptyOfferIfo = default;
            if(emptyOfferIfo.Equals(SavedOfferUIInfo))
                return;
            ConfigureBanner(SavedOfferUIInfo);
        }

        [UsedImplicitly]
        protected void OnDestroy()
        {
            PurchaseModule.OnInitializeCallback -= OnInitializePurchaser;
            // Releasing the kept texture creator frees what the character visual set up for this
            // banner.
            characterRenderTextureCreator?.Release();
        }
    }
}
