/*
 * Classifies a currency code by exact string match: "RM" is real money, "MO" is hard currency and
 * "GD" is soft currency.
 */
using PlayFab.ClientModels;
using UnityEngine;

namespace Network.Purchases.PurchaseManagers
{
    public static class StringCurrencyExtensions
    {
        public static bool IsRealMoney(this string currency) => currency == "RM";
        public static bool IsHardCurrency(this string currency) => currency == "MO";
        public static bool IsSoftCurrency(this string currency) => currency == "GD";
    }
}
