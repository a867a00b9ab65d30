/*
 * Shows a currency pack in the shop. The base setup finds the price and the graphic, then InitItem
 * writes the bundled currency amount. When the catalog custom data holds an OldPrice, it also
 * writes the crossed-out price and a bonus percentage rounded to steps of 5. OnBuy starts a store
 * purchase for the matching catalog item. Overriding Selected and Start turns off the base
 * scale-on-select behaviour and the initial 0.8 scale.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Network.Purchases;
using SolleTia.BackEnd;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class ShopCurrenciesUIHandler : ShopProductUIHandler
    {
        /// <summary>
        /// Plain auto-property, so selecting does not start the base scale tween.
        /// </summary>
        public override bool Selected { get; set; }

        private const int BONUS_ROUND = 5;

        [SerializeField, Space] private Text rewardLabel;

        [SerializeField] private GameObject spriteHolder;
        [SerializeField] private GameObject buyButton;
        [SerializeField] private GameObject bonusPart;
        [SerializeField] private GameObject oldPricePart;
        [SerializeField] private Text oldPriceText;
        [SerializeField] private Text bonusText;
        [SerializeField] private GameObject progressionObject;

        /// <summary>
        /// Scans the catalog for productId and stops at the first match. Only a store-purchasable
        /// item gets a Shop ticket, after auto counting on the currency display is switched off.
        /// </summary>
        public void OnBuy()
        {
            List<CatalogItem> items = PlayFabCatalogsCtrl.GetCatalog(catalogId);
            foreach (var i in items)
            {
                if (i.ItemId != productId)
                {
                    continue;
                }

                if (PurchaseModule.IsPurchasableItem(i.ItemId))
                {
                    CurrencyDisplay.EnableAutoCounting(false);
                    Network.Purchases.PurchaseManagers.SmartPurchasableItemManager.CreateBuyTicket(i.ItemId, PurchaseTicket.TicketType.Shop);
                }
                break;
            }
        }

        /// <summary>
        /// Left empty so the base does not shrink a unit-scale slot to 0.8.
        /// </summary>
        protected override void Start()
        {
            
        }

        protected override void InitItem(CatalogItem catalogItem)
        {
            base.InitItem(catalogItem);

            if (rewardLabel == null || catalogItem?.Bundle?.BundledVirtualCurrencies == null ||
                catalogItem.Bundle.BundledVirtualCurrencies.Count <= 0)
            {
                return;
            }

            List<string> rewards = new List<string>(catalogItem.Bundle.BundledVirtualCurrencies.Keys);
            // Only the first bundled currency is shown, cast to int.
            rewardLabel.text = (int) catalogItem.Bundle.BundledVirtualCurrencies[rewards[0]] + "";

            var customdata = catalogItem.GetCustomData();
            // DividePriceTo is a float, so an RM price of 499 gives 4.99 rather than a truncated
            // integer.
            float price = ProductPrice / DividePriceTo;
            if (customdata != null && customdata.ContainsKey("OldPrice"))
            {
                var fakePrice = customdata["OldPrice"] as string;

                if (fakePrice != null)
                {
                    // Commas are turned into dots and parsed with the invariant culture, so "9,99"
                    // and "9.99" both give 9.99.
                    float oldprice = float.Parse(fakePrice.Replace(",", "."), CultureInfo.InvariantCulture);
                    // Bonus as a percentage of the current price: an old price of 9.99 against
                    // 4.99 gives about 100.2.
                    float bonus = (oldprice - price) / price * 100;


                    oldPriceText.text = Offers.OfferUIInfo.GetFormatedIAPOldPrice(productId,oldprice,price);    
                    // Rounded to the nearest multiple of BONUS_ROUND: 100.2 / 5 = 20.04 rounds to
                    // 20, and 20 * 5 gives 100.
                    bonusText.text = (Mathf.RoundToInt(bonus / BONUS_ROUND) * BONUS_ROUND).ToString();
                }
            }
            else
            {
                oldPriceText.enabled = false; //workaround valid prefab. I know, I know
                bonusPart.SetActiveSafe(false);
                oldPricePart.SetActiveSafe(false);
            }
        }

        /// <summary>
        /// An assigned graphicObject is used as it is. Otherwise the graphic is built under
        /// spriteHolder, without the base centring or the child reordering callback.
        /// </summary>
        protected override void InitGraphic(CatalogItem catalogItem)
        {
            if (graphicObject) return;

            graphicObject = UIFactory.CreateItem(catalogItem, spriteHolder, UIFactory.GraphicType.ShopProduct);
        }
        
        
    }
}
