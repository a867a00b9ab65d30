/*
 * Shows a shop product whose label holds the amount of one bundled currency, GD unless the
 * inspector changes rewardCurrencyName.
 */
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class ShopDetailsUIHandler : ShopProductUIHandler
    {
        public Text rewardLabel;
        public string rewardCurrencyName = "GD";

        protected override void InitItem(CatalogItem catalogItem)
        {
            base.InitItem(catalogItem);

            // The bundle must list that currency, because the dictionary indexer throws when the
            // key is missing.
            rewardLabel.text = ((int) catalogItem.Bundle.BundledVirtualCurrencies[rewardCurrencyName]) + "";
        }
    }
}
