/*
 * Moves offer purchase tickets through the states in PurchasableOfferData with a coroutine that
 * checks every frame while the game is in the menu. CreateTicket adds a New Offer ticket to
 * PurchaseTicketsContainer. The loop then hands real-money offers to the in-app purchaser and buys
 * other offers through PlayFabOffersCtrl, and each server callback writes the new state back with
 * UpdateTicket. Completed tickets are closed and reported as success, and tickets marked
 * FreeWithError or lacking offer data are closed and reported as failure, to both the coroutine's
 * callback and the static BuyCallBack event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core;
using SolleTia.BackEnd;
using PlayFab;
using PlayFab.ClientModels;
using UI.UGUI.Offers;
using UnityEngine;
using Debug = Core.Debug;
using System.Linq;

namespace Network.Purchases.PurchaseManagers
{
    public static class OffersPurchaseManager
    {
        /// <summary>
        /// Key under which the coroutine is started and stopped, so both calls must use this same
        /// name.
        /// </summary>
        private static string COROUTINE_NAME = "OffersPurchaserC";
        public static event Action<bool, OfferUIInfo, PlayFabError> BuyCallBack;

        /// <summary>
        /// Ids of tickets whose server request has already been sent. They are checked before
        /// sending, so a ticket that stays in the same state across frames is not sent again. Ids
        /// are only ever added here.
        /// </summary>
        private static List<string> ticketWaitingVirtualCurencyPurchase = new List<string>();
        private static List<string> ticketWaitingInapPurchase = new List<string>();

        #region StartStop

        public static void StartPurchaseCoroutine(Action<bool, OfferUIInfo, PlayFabError> buyCallBack)
        {
            SharedSingletons.CoroutinesController.StartSingletonCoroutine(COROUTINE_NAME,
                PurchaseCoroutine(buyCallBack));
        }

        public static void StopPurchaseCoroutine()
        {
            SharedSingletons.CoroutinesController.StopSingletonCoroutine(COROUTINE_NAME);
        }

        #endregion

        public static void CreateTicket(OfferUIInfo offer)
        {
            var offerTicket = new PurchaseTicket(PurchaseTicket.TicketType.Offer);
            offerTicket.ExternalData.PurchasableOfferData = new TicketData.PurchasableOfferData() {OfferInfo = offer};
            PurchaseTicketsContainer.AddTicket(offerTicket);
        }

        /// <summary>
        /// Yields first, so each pass over the tickets runs in a later frame, and skips passes made
        /// outside the menu.
        /// </summary>
        static IEnumerator PurchaseCoroutine(Action<bool, OfferUIInfo, PlayFabError> buyCallBack)
        {
            while (true)
            {
                yield return null;
                if (GameState.ActiveState != GameState.State.InMenu)
                    continue;

                if (!PurchaseTicketsContainer.HasTickets()) continue;
                if (!PurchaseTicketsContainer.HasTickets(PurchaseTicket.TicketType.Offer)) continue;

                // GeTickets returns a new list, so CloseTicket and FaileTicket can remove tickets
                // from the container during this loop.
                foreach (var ticketIter in PurchaseTicketsContainer.GeTickets(PurchaseTicket.TicketType.Offer))
                {
                    var ticket = ticketIter;
                    // The error and missing-data checks come before the ownership check, so such
                    // tickets are failed whoever owns them.
                    if (ticket.CurrentOwner == PurchaseTicket.ProcessOwner.FreeWithError || ticket.ExternalData.PurchasableOfferData == null)
                    {
                        FaileTicket(ticket, buyCallBack);
                        continue;
                    }

                    // Tickets claimed by another processor, such as the in-app purchaser, are left
                    // alone until they come back as Free.
                    if (ticket.CurrentOwner != PurchaseTicket.ProcessOwner.Free && ticket.CurrentOwner != PurchaseTicket.ProcessOwner.OffersPurchaseManager)
                        continue;

                    // WaitingInapExchange has no branch: the ticket just waits for the exchange
                    // callback to set Completed.
                    if (ticket.ExternalData.PurchasableOfferData.State == TicketData.PurchasableOfferData.ManagerState.New) StartTicketPurchase(ticket);
                    else if (ticket.ExternalData.PurchasableOfferData.State == TicketData.PurchasableOfferData.ManagerState.Completed) CloseTicket(ticket, buyCallBack);
                    else if (ticket.ExternalData.PurchasableOfferData.State == TicketData.PurchasableOfferData.ManagerState.WaitingInapPurchase) ProcessWaitingInapPurchase(ticket);
                    else if (ticket.ExternalData.PurchasableOfferData.State == TicketData.PurchasableOfferData.ManagerState.WaitingVirtualCurencyPurchase) ProcessWaitingVirtualCurencyPurchase(ticket);
                }
            }

        }

        /// <summary>
        /// Removes the ticket before reporting success to the coroutine callback and the static
        /// event, then may show the guest-account warning.
        /// </summary>
        static private void CloseTicket(PurchaseTicket ticket, Action<bool, OfferUIInfo, PlayFabError> buyCallBack)
        {
            PurchaseTicketsContainer.CloseTicket(ticket);
            var targetOffer = ticket.ExternalData.PurchasableOfferData?.OfferInfo ?? new OfferUIInfo();
            buyCallBack?.Invoke(true, targetOffer, null);
            BuyCallBack?.Invoke(true, targetOffer, null);

            PurchaseTicketsManager.CheckGuestNotification(ticket);
        }

        /// <summary>
        /// Callback exceptions are caught and logged, so a throwing listener does not stop the
        /// coroutine loop; the error argument is always null here.
        /// </summary>
        static private void FaileTicket(PurchaseTicket ticket, Action<bool, OfferUIInfo, PlayFabError> buyCallBack)
        {
            PurchaseTicketsContainer.CloseTicket(ticket);
            try
            {
                var targetOffer = ticket.ExternalData.PurchasableOfferData?.OfferInfo ?? new OfferUIInfo();
                buyCallBack?.Invoke(false, targetOffer, null);
                BuyCallBack?.Invoke(false, targetOffer, null);
            }
            catch (Exception ex)
            {
                Debug.LogError(string.Format("CloseTicket. CallBack Error: {0}", ex));
            }
        }

        /// <summary>
        /// For real money, the store id is built as the prefix plus offer.IAP and ownership goes to
        /// Free, so TicketsPurchaser, which scans Free tickets with an item id, buys it. Other
        /// currencies stay with this manager for a server purchase.
        /// </summary>
        private static void StartTicketPurchase(PurchaseTicket ticket)
        {
            var offer = ticket.ExternalData.PurchasableOfferData.OfferInfo;
            if (offer.Currency == "IAP")
            {
                var IAPItemId = PurchaseModule.PurchasableItemPrefix() + offer.IAP;
                ticket.CurrentOwner = PurchaseTicket.ProcessOwner.Free;
                ticket.ExternalData.PurchaserData.ItemIdForPurchase = IAPItemId;
                ticket.ExternalData.PurchasableOfferData.State = TicketData.PurchasableOfferData.ManagerState.WaitingInapPurchase;
                PurchaseTicketsContainer.UpdateTicket(ticket);
                OffersConfigureHelper.MetricOffer(ticket.ExternalData.PurchasableOfferData.OfferInfo, "purchase");
            }
            else
            {
                ticket.CurrentOwner = PurchaseTicket.ProcessOwner.OffersPurchaseManager;
                ticket.ExternalData.PurchasableOfferData.State = TicketData.PurchasableOfferData.ManagerState.WaitingVirtualCurencyPurchase;
                PurchaseTicketsContainer.UpdateTicket(ticket);
            }
        }

        /// <summary>
        /// Waits until the ticket is purchased and validated and its item resolves in the catalog.
        /// It then moves the ticket to WaitingInapExchange before the server call, so the next
        /// frame does not dispatch it again. On failure the callback changes nothing, so the ticket
        /// stays in WaitingInapExchange.
        /// </summary>
        private static void ProcessWaitingInapPurchase(PurchaseTicket ticket)
        {
            if (!ticket.IsPurchasedAndValidated) return;
            if (ticketWaitingInapPurchase.Contains(ticket.TicketId)) return;
            var targetItem = ticket.ExternalData.PurchaserData.ItemForPurchase;
            if (targetItem == null) return;
            ticket.CurrentOwner = PurchaseTicket.ProcessOwner.OffersPurchaseManager;
            ticket.ExternalData.PurchasableOfferData.State = TicketData.PurchasableOfferData.ManagerState.WaitingInapExchange;
            PurchaseTicketsContainer.UpdateTicket(ticket);

            Action<bool> callback = (result) =>
            {
                if (result)
                {
                    ticket.CurrentOwner = PurchaseTicket.ProcessOwner.OffersPurchaseManager;
                    ticket.ExternalData.PurchasableOfferData.State = TicketData.PurchasableOfferData.ManagerState.Completed;
                    PurchaseTicketsContainer.UpdateTicket(ticket);
                }
            };

            PlayFabOffersCtrl.ExchangeOfferInapToItems(targetItem, ticket.ExternalData.PurchasableOfferData.OfferInfo.Id, callback);
            ticketWaitingInapPurchase.Add(ticket.TicketId);
        }

        /// <summary>
        /// Sends one server purchase per ticket. Success sets Completed so the ticket gets closed;
        /// failure sets FreeWithError, so the next pass fails and closes the ticket.
        /// </summary>
        private static void ProcessWaitingVirtualCurencyPurchase(PurchaseTicket ticket)
        {
            if (ticketWaitingVirtualCurencyPurchase.Contains(ticket.TicketId)) return;
            Action<bool> callback = (result) =>
            {
                if (result)
                {
                    ticket.CurrentOwner = PurchaseTicket.ProcessOwner.OffersPurchaseManager;
                    ticket.ExternalData.PurchasableOfferData.State = TicketData.PurchasableOfferData.ManagerState.Completed;
                    PurchaseTicketsContainer.UpdateTicket(ticket);
                }
                else
                {
                    ticket.CurrentOwner = PurchaseTicket.ProcessOwner.FreeWithError;
                    PurchaseTicketsContainer.UpdateTicket(ticket);
                }
            };
            PlayFabOffersCtrl.BuyOfferItemNoIap(ticket.ExternalData.PurchasableOfferData.OfferInfo.Id, callback);
            ticketWaitingVirtualCurencyPurchase.Add(ticket.TicketId);
        }
    }
}
