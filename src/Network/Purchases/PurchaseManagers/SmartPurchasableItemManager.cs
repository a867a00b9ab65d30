/*
 * Creates purchase tickets and runs one polling coroutine per ticket type that closes finished
 * tickets and reports them to a callback. CreateBuyTicket sends items known to
 * PurchasableItemsManager, but not sold directly by PurchaseModule, into the exchange flow by
 * setting a target item. All other items are bought directly. The coroutine acts only in the menu:
 * it closes FreeWithError tickets with a failure callback, and closes Free, validated tickets with
 * a success callback carrying the bought item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core;
using Network.Purchases.PurchaseManagers;
using PlayFab;
using PlayFab.ClientModels;


namespace Network.Purchases.PurchaseManagers
{
    public static class SmartPurchasableItemManager
    {
        /// <summary>
        /// One bought item as reported to the callback: its id and its catalog entry.
        /// </summary>
        public struct BuyedItem
        {
            public string ItemId;
            public CatalogItem CatalogItem;
        }

        /// <summary>
        /// The prefix plus the ticket type forms the coroutine key, so StopPurchaseCoroutine with
        /// the same type finds the one StartPurchaseCoroutine started.
        /// </summary>
        const string PURCHASE_ROUTINES_PREFIX = "PurMan";

        public static void StartPurchaseCoroutine(PurchaseTicket.TicketType ticketType, Action<bool, List<BuyedItem>, PlayFabError> buyCallBack)
        {
            SharedSingletons.CoroutinesController.StartSingletonCoroutine(PURCHASE_ROUTINES_PREFIX+ticketType, PurchaseCoroutine(ticketType, buyCallBack));
        }

        public static void StopPurchaseCoroutine(PurchaseTicket.TicketType ticketType)
        {
            SharedSingletons.CoroutinesController.StopSingletonCoroutine(PURCHASE_ROUTINES_PREFIX+ticketType);
        }

        public static void CreateBuyTicket(string itemId, PurchaseTicket.TicketType ticketType)
        {
            var ticket = new PurchaseTicket(ticketType);
            // The exchange flow is used only for items in the purchasable container that
            // PurchaseModule does not sell directly.
            if (PurchasableItemsManager.IsPurchasableItem(itemId) && !PurchaseModule.IsPurchasableItem(itemId))
            {
                var itemInfo = PurchasableItemsManager.GetPurchasableItemInfo(itemId);
                ticket.ExternalData.PurchasableItemData.TargetItemId = itemInfo.ItemId;
                // For real-money items, the purchaser buys the matching in-app item and the
                // exchange then turns it into the target. Hard-currency items need only the
                // target.
                if (PurchasableItemsManager.IsRealMoneyBuyableItem(itemId))
                    ticket.ExternalData.PurchaserData.ItemIdForPurchase = itemInfo.IAPItemId;
            }
            else
            {
                // Every other item is bought directly with no exchange step.
                ticket.ExternalData.PurchaserData.ItemIdForPurchase = itemId;
            }
            PurchaseTicketsContainer.AddTicket(ticket);
        }

        private static IEnumerator PurchaseCoroutine(PurchaseTicket.TicketType ticketType, Action<bool, List<BuyedItem>, PlayFabError> buyCallBack)
        {
            while (true)
            {
                yield return null;
                // Tickets are handled only in the menu, where the lobby that buys runs; otherwise
                // the loop just waits a frame.
                if (GameState.ActiveState != GameState.State.InMenu)
                    continue;

                if (!PurchaseTicketsContainer.HasTickets())
                    continue; // No tickets

                if (!PurchaseTicketsContainer.HasTickets(ticketType))
                    continue; // No tickets of this type

                foreach (var ticket in PurchaseTicketsContainer.GeTickets(ticketType))
                {
                    var myTicket = ticket;
                    // Failed tickets are closed before the callback, which receives no items and
                    // no error object.
                    if (myTicket.CurrentOwner == PurchaseTicket.ProcessOwner.FreeWithError)
                    {
                        PurchaseTicketsContainer.CloseTicket(myTicket);
                        // The try/catch keeps a throwing callback from ending the endless loop,
                        // since the ticket is already closed.
                        try
                        {
                            buyCallBack(false, null, null);
                        }
                        catch (Exception e)
                        {
                            Debug.LogError($"Tiket CallBack Error: {e}");
                        }
                        continue;
                    }

                    if (myTicket.CurrentOwner == PurchaseTicket.ProcessOwner.Free && myTicket.IsPurchasedAndValidated)
                    {
                        PurchaseTicketsContainer.CloseTicket(myTicket);
                        try
                        {
                            // Exchange tickets report the target item; direct purchases report the
                            // item that was bought.
                            var item = myTicket.ExternalData.PurchasableItemData.IsPurchasableItem ?
                                myTicket.ExternalData.PurchasableItemData.TargetItem :
                                myTicket.ExternalData.PurchaserData.ItemForPurchase;
                            var itemId = myTicket.ExternalData.PurchasableItemData.IsPurchasableItem ?
                                myTicket.ExternalData.PurchasableItemData.TargetItemId :
                                myTicket.ExternalData.PurchaserData.ItemIdForPurchase;
                            var buyedItem = new List<BuyedItem>{ new BuyedItem { CatalogItem = item, ItemId = itemId} };
                            buyCallBack(true, buyedItem, null);
                            PurchaseTicketsManager.CheckGuestNotification(myTicket);
                        }
                        catch (Exception e)
                        {
                            Debug.LogError($"Tiket CallBack Error: {e}");
                        }
                        continue;
                    }
                }
            }
        }
    }
}
