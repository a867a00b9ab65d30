/*
 * Shows a premium pack's duration in whole days, read from the premiumTime custom-data value or,
 * failing that, from the consumable usage period, both counted in seconds.
 */
using PlayFab.ClientModels;
using PlayFab.Json;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class ShopPremiumUIHandler : ShopProductUIHandler
    {
        public Text rewardLabel;

        protected override void InitItem(CatalogItem catalogItem)
        {
            base.InitItem(catalogItem);
            uint rewardTime = 0;

            var cData = catalogItem.GetCustomData();
            if (cData != null && cData.ContainsKey("premiumTime"))
            {
                rewardTime = System.Convert.ToUInt32(cData["premiumTime"]);
            }
            else if (catalogItem.Consumable.UsagePeriod != null)
            {
                rewardTime = (uint) catalogItem.Consumable.UsagePeriod;
            }

            // Integer division truncates: 2592000 gives 30 DAYS and 129600 gives 1.
            rewardLabel.text = (rewardTime / 86400).ToString() + " DAYS";
        }
    }
}
