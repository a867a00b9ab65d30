/*
 * Relays equipment purchase results from SmartPurchasableItemManager to callers. StartCoroutine
 * starts the equipment purchase coroutine with BuyCharacterForHardCurrencyCallback and adds the
 * caller to a shared multicast delegate, which that callback invokes; StopCoroutine stops the
 * coroutine and removes the caller.
 */
using System;
using PlayFab;
using System.Collections.Generic;

namespace Network.Purchases.PurchaseManagers
{
    public static class EquipmentPurchaseExtensions
    {
        static Action<bool, List<SmartPurchasableItemManager.BuyedItem>, PlayFabError> callBacks;

        public static void StartCoroutine(Action<bool, List<SmartPurchasableItemManager.BuyedItem>, PlayFabError> callBack)
        {
            SmartPurchasableItemManager.StartPurchaseCoroutine(
                PurchaseTicket.TicketType.Equipment, BuyCharacterForHardCurrencyCallback);
            // Added with +=, so starting twice with the same callback makes it fire twice for each
            // result.
            callBacks += callBack;
        }

        public static void StopCoroutine(Action<bool, List<SmartPurchasableItemManager.BuyedItem>, PlayFabError> callBack)
        {
            SmartPurchasableItemManager.StopPurchaseCoroutine(PurchaseTicket.TicketType.Equipment);
            callBacks -= callBack;
        }

        public static void BuyCharacterForHardCurrencyCallback(bool result, List<SmartPurchasableItemManager.BuyedItem> items, PlayFabError error)
        {
            callBacks?.Invoke(result, items, error);
        }
    }
}
