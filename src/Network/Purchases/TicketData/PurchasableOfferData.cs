/*
 * Offer part of a ticket: the offer and its step in OffersPurchaseManager. It goes from New
 * through WaitingInapPurchase and WaitingInapExchange, or through WaitingVirtualCurencyPurchase,
 * to Completed.
 */
using System;
using Newtonsoft.Json;
using UI.UGUI.Offers;

namespace Network.Purchases.TicketData
{
    [Serializable]
    public class PurchasableOfferData
    {
        public ManagerState State;
        public OfferUIInfo OfferInfo;

        [Serializable]
        public enum ManagerState
        {
            New = 0,
            WaitingInapPurchase = 10,
            WaitingInapExchange = 20,
            WaitingVirtualCurencyPurchase = 30,
            Completed = 50
        }
    }
}
