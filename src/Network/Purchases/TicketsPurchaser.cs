/*
 * Buys the store items named by tickets through PurchaseModule. Each frame, once the purchaser is
 * ready, it claims every ticket owned by Free or Purchaser that names an uncompleted item present
 * in catalog "5" and not already in progress. It sets that ticket's owner to Purchaser and starts
 * the purchase. The module's result callback finds the matching ticket by item id. It then either
 * stores the result, marks the ticket completed and hands it back as Free, or marks it
 * FreeWithError.
 */
using System.Collections.Generic;
using System.Linq;
using SolleTia.BackEnd;
using UnityEngine;

namespace Network.Purchases
{
    public class TicketsPurchaser
    {
        private readonly PurchaseTicket.ProcessOwner[] myProcessOwners = {PurchaseTicket.ProcessOwner.Free, PurchaseTicket.ProcessOwner.Purchaser};
        private readonly PurchaseModule purchaseModule = new PurchaseModule();
        /// <summary>
        /// Kept in memory only, so after a restart an uncompleted ticket still owned by Purchaser
        /// is started again.
        /// </summary>
        private readonly HashSet<string> ticketsInProgress = new HashSet<string>();

        public TicketsPurchaser()
        {
            purchaseModule.OnPurchaseActionCallback += OnPurchaseActionCallback;
        }

        public void Initialize()
        {
            purchaseModule.Initialize();
        }

        public void Update()
        {
            if (!PurchaseModule.IsPurchaserReady) return;
            if (!PurchaseTicketsContainer.HasTickets()) return;
            foreach (var ticket in PurchaseTicketsContainer.GeTickets(myProcessOwners))
            {
                if (TicketReadyForPurchaser(ticket)) StartPurchasing(ticket);
            }
        }

        /// <summary>
        /// Only the first uncompleted Purchaser ticket with the result's item id is updated. If
        /// none matches, the result is logged and dropped.
        /// </summary>
        private void OnPurchaseActionCallback(bool result, PurchaseModule.PurchaseResult purchaseResult)
        {
            foreach (var ticket in PurchaseTicketsContainer.GeTickets(PurchaseTicket.ProcessOwner.Purchaser))
            {
                if (ticket.ExternalData.PurchaserData.IsCompleted) continue;
                if (ticket.ExternalData.PurchaserData.ItemIdForPurchase != purchaseResult.ItemId) continue;
                if (result) CompletePurchasing(ticket, purchaseResult);
                else FailePurchasin(ticket);
                return;
            }

            Debug.LogError("Purchaser can't complete purchasing of: " + purchaseResult.ItemId);
        }

        private bool TicketReadyForPurchaser(PurchaseTicket ticket)
        {
            if (!myProcessOwners.Contains(ticket.CurrentOwner)) return false;
            if (!ticket.ExternalData.PurchaserData.IsPurchaseItem) return false;
            if (ticket.ExternalData.PurchaserData.IsCompleted) return false;
            // Tickets whose item is not yet in catalog "5" wait and are retried on later frames.
            if (PlayFabCatalogsCtrl.GetCatalogItem("5", ticket.ExternalData.PurchaserData.ItemIdForPurchase) == null) return false;
            if (ticketsInProgress.Contains(ticket.TicketId)) return false;
            return true;
        }

        private void StartPurchasing(PurchaseTicket ticket)
        {
            // The owner is set to Purchaser and saved before the store call, so other processors
            // skip the ticket meanwhile.
            ticket.ExternalData.PurchaserData.IsCompleted = false;
            ticket.CurrentOwner = PurchaseTicket.ProcessOwner.Purchaser;
            PurchaseTicketsContainer.UpdateTicket(ticket);
            ticketsInProgress.Add(ticket.TicketId);
            var item = PlayFabCatalogsCtrl.GetCatalogItem("5", ticket.ExternalData.PurchaserData.ItemIdForPurchase);
            purchaseModule.PurchaseItem(item);
        }

        private void CompletePurchasing(PurchaseTicket ticket, PurchaseModule.PurchaseResult purchaseResult)
        {
            ticketsInProgress.Remove(ticket.TicketId);
            ticket.ExternalData.PurchaserData.IsCompleted = true;
            ticket.ExternalData.PurchaserData.PurchaseResult = purchaseResult;
            // Completed tickets return to Free, and IsCompleted keeps this class from buying them
            // again.
            ticket.CurrentOwner = PurchaseTicket.ProcessOwner.Free;
            PurchaseTicketsContainer.UpdateTicket(ticket);
        }

        private void FailePurchasin(PurchaseTicket ticket)
        {
            ticketsInProgress.Remove(ticket.TicketId);
            ticket.CurrentOwner = PurchaseTicket.ProcessOwner.FreeWithError;
            PurchaseTicketsContainer.UpdateTicket(ticket);
        }
    }
}
