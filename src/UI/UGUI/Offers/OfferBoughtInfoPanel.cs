/*
 * Shows a pop-up with the slots of an offer or of a single item, usually right after a purchase
 * succeeds. The live component registers itself as a static instance in Awake. The static entry
 * points do nothing while no instance exists. Awake also starts the offer purchase coroutine, and
 * successful purchases are routed to ShowOfferInfo. Each show clears the old slots, turns the
 * content on and builds new slots with the shared helper. Closing hides the content and turns
 * currency auto-counting back on.
 */
using System;
using JetBrains.Annotations;
using Network.Purchases.PurchaseManagers;
using PlayFab;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI.Offers
{
    public class OfferBoughtInfoPanel : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy; the static methods check it before they touch any
        /// field.
        /// </summary>
        private static OfferBoughtInfoPanel instance;
        
        [SerializeField] 
        GameObject offerPrefab ;
        [SerializeField] 
        GameObject offerInfoContainer ;
        [SerializeField]
        GameObject content ;


        public static void ShowOfferInfo(OfferUIInfo offerUiInfo)
        {
            if (instance == null)
            {
                return;
            }

            // очищаем слоты
            instance.offerInfoContainer.DestroyAllChilds();

            instance.content.SetActive(true);

            // Returns null when the offer has no items; the content is then hidden again, so an
            // empty pop-up is never left open.
            OfferUIHandler infoOfferPanel = OffersConfigureHelper.CreateSlotsForOffer(offerUiInfo, instance.offerInfoContainer, instance.offerPrefab);
            if (infoOfferPanel != null)
            {
                infoOfferPanel.ConfigureOfferUI(offerUiInfo);
                // The close callback is handed to the slot handler, which is how ClosePanel gets
                // called.
                infoOfferPanel.ConfigureForInfoPreview(instance.ClosePanel);
            }
            else
            {
                instance.content.SetActive(false);
                Core.Debug.LogError("cant create visual for: " + offerUiInfo.Id);
            }
        }


        public static void ShowBoughtItemInfo(string itemId)
        {
            if (instance == null)
            {
                return;
            }
            
            // очищаем слоты
            instance.offerInfoContainer.DestroyAllChilds();

            instance.content.SetActive(true);
            
            // Builds one slot for the given item id; the offer configuration step is skipped here
            // because there is no offer data.
            OfferUIHandler infoOfferPanel = OffersConfigureHelper.CreateSlotForItem(itemId, instance.offerInfoContainer, instance.offerPrefab);
            if(infoOfferPanel)
                infoOfferPanel.ConfigureForInfoPreview(instance.ClosePanel);
        }

        private void ClosePanel(Button button)
        {
            content.SetActive(false);
            // Currency auto-counting is turned back on when the pop-up closes.
            CurrencyDisplay.EnableAutoCounting(true);
        }

        [UsedImplicitly]
        protected void Awake()
        {
            instance = this;
            content.SetActive(false);
            
            // The coroutine is started here and stopped in OnDestroy, so it runs only while this
            // panel exists.
            OffersPurchaseManager.StartPurchaseCoroutine(OnBuyOffer);
        }

        [UsedImplicitly]
        protected void OnDestroy()
        {
            instance = null;
            OffersPurchaseManager.StopPurchaseCoroutine();
        }

        protected void OnBuyOffer(Boolean result, OfferUIInfo offer, PlayFabError error)
        {
            // Failed purchases show nothing; the error is ignored here.
            if (result)
                ShowOfferInfo(offer);
        }
    }
}
