using System;

namespace Network.Purchases.TicketData
{
    /// <summary>
    /// What each stage of a purchase ticket knows: the store purchase, its validation by the back
    /// end, the game item it buys and, for offer tickets only, the offer (null otherwise). Saved
    /// with the ticket.
    /// </summary>
    [Serializable]
    public class PurchaseTicketExternalData
    {
        [Serializable]
        public struct ValidateData
        {
            public bool IsCompleted;
        }

        public PurchaseTicketInAppData PurchaserData;
        public ValidateData PlayfabValidateData;
        public PurchasableItemData PurchasableItemData;
        public PurchasableOfferData PurchasableOfferData;
    }
}
