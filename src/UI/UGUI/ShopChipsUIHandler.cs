/*
 * Sets up a shop entry for a catalog item by reading its exclusive and premium-hat tags, renaming
 * the GameObject from custom data, and storing the price fields. It replaces the inherited setup
 * instead of calling base.InitItem, so it creates no graphic, runs no hide or remove tag check,
 * and does not call ShowPrice.
 */
using System.Collections.Generic;
using SolleTia.BackEnd;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;

namespace UI.UGUI
{
    public class ShopChipsUIHandler : ShopProductUIHandler
    {
        protected override void InitItem(CatalogItem catalogItem)
        {
            if (catalogItem.Tags != null && catalogItem.Tags.Contains(TAG_CODE_EXCLUSIVE))
            {
                exclusiveItem = true;
                // The premium flag is only checked inside the exclusive branch, so a premium-hat
                // tag on its own leaves isPremiumItem false.
                if (catalogItem.Tags.Contains(TAG_PROVIDER_PREMIUM_HAT)) isPremiumItem = true;
            }

            gameObject.name = productId;

            JsonObject cData = catalogItem.GetCustomData();
            if (cData != null && cData.ContainsKey(CUSTOM_DATA_CODE_SORTING_NAME))
            {
                gameObject.name = cData[CUSTOM_DATA_CODE_SORTING_NAME] as string;
            }

            bool realPriceExisting = catalogItem.RealCurrencyPrices != null && catalogItem.RealCurrencyPrices.Count > 0;
            bool virtualPriceExisting = catalogItem.VirtualCurrencyPrices != null && catalogItem.VirtualCurrencyPrices.Count > 0;
            if (exclusiveObj) exclusiveObj.SetActive(exclusiveItem);

            //jak wymagane unikalne odblokowanie to nie pokazujemy ceny
            if (exclusiveItem || defaultItem || !realPriceExisting && !virtualPriceExisting)
            {
                HidePrice();
                return;
            }

            // Real currency prices win when both kinds exist, and only the first key is read: with
            // {"GD": 250} the currency becomes GD and the price 250.
            Dictionary<string, uint> priceList = realPriceExisting ? catalogItem.RealCurrencyPrices : catalogItem.VirtualCurrencyPrices;
            List<string> priceListKeys = new List<string>(priceList.Keys);

            if (priceListKeys.Count > 0) //w rzeczywistości nie powinno być więcej niż 1 element
            {
                ProductCurrencyName = priceListKeys[0];
                ProductPrice = priceList[ProductCurrencyName];
            }

            // Divisor used when the price is shown: 100 for RM, so a stored 199 reads as 1.99, and
            // 1 for any other currency.
            DividePriceTo = (ProductCurrencyName == "RM") ? 100 : 1;
        }
    }
}
