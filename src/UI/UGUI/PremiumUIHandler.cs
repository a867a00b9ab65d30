/*
 * Fills one premium offer entry from a PlayFab catalog item. It stores the item id, shows the
 * period in whole days and the store price, and hands the id to a supplied callback when the buy
 * button is clicked. Initialize must run first: before it, RefreshPrice returns early and the
 * click does nothing.
 */
using System;
using Network.Purchases;
using PlayFab.ClientModels;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class PremiumUIHandler : MonoBehaviour
    {
        #region Private variables
        
        [SerializeField]
        private Text daysText;
        [SerializeField]
        private Text priceText;

        private Action<string> onClickBuyPremium;
        #endregion
    
        #region Public variables

        public string Id { get; private set; }

        #endregion

        #region Public methods

        public void Initialize(CatalogItem catalogItem, Action<string> clickBuyPremiumHandler)
        {
            Id = catalogItem.ItemId;
            onClickBuyPremium = clickBuyPremiumHandler;

            // Custom data "premiumTime" wins over the consumable usage period. With neither, the
            // period stays 0 and the text reads 0 days.
            uint period = 0;
            var customData = catalogItem.GetCustomData();
            if (customData != null && customData.ContainsKey("premiumTime"))
            {
                period = Convert.ToUInt32(customData["premiumTime"]);
            }
            else if (catalogItem.Consumable != null && catalogItem.Consumable.UsagePeriod != null)
            {
                period = (uint)catalogItem.Consumable.UsagePeriod;
            }
            
            // The period is treated as seconds and integer-divided by 86400, so 172800 gives 2 and
            // 100000 gives 1 because the remainder is dropped.
            daysText.text = period / 86400 + " " + Localization.Get("common_days", true);

            if (customData != null && customData.ContainsKey("SortName"))
            {
                // This renames the GameObject itself; a SortName that isn't a string gives a null
                // name through the as cast.
                name = customData["SortName"] as string;
            }
            
            RefreshPrice();
        }
        
        
        public void RefreshPrice()
        {
            if (string.IsNullOrEmpty(Id))
            {
                return;
            }

            // The price stays empty until the purchase module is ready, so this must be called
            // again later to fill it.
            priceText.text = PurchaseModule.IsPurchaserReady ? PurchaseModule.GetProductLocalizedInfo(Id) : "";
        }

        public void OnClickBuyPremium()
        {
            onClickBuyPremium?.Invoke(Id);
        }
        #endregion
    }
}
