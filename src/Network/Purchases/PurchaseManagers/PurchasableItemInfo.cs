/*
 * Holds a shop item's price and formats it for display.
 */
using System;

namespace Network.Purchases.PurchaseManagers
{
    public class PurchasableItemInfo
    {
        public string ItemId;
        public string Currency;
        public uint Price;
        public string IAPItemId;

        /// <summary>
        /// Real-money items with a store id show the store's localized price, or "- $" until the
        /// purchaser is ready. Otherwise Price is shown, divided by 100 for real money, so 199
        /// shows as 1.99.
        /// </summary>
        public string GetPriceLocalizedString()
        {
            return Currency.IsRealMoney() && !String.IsNullOrEmpty(IAPItemId)
                ? (PurchaseModule.IsPurchaserReady
                    ? PurchaseModule.GetProductLocalizedInfo(IAPItemId)
                    : "- $")
                : (Price / (Currency.IsRealMoney() ? 100 : 1f)).ToString("##.##");
        }
    }
}
