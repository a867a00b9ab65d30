/*
 * In-app part of a ticket: the store item id, whether TicketsPurchaser finished it, and the store
 * result. ItemForPurchase resolves the id in catalog "5" on each access and is not serialized.
 */
using System;
using Newtonsoft.Json;
using SolleTia.BackEnd;
using PlayFab.ClientModels;

namespace Network.Purchases.TicketData
{
    [Serializable]
    public struct PurchaseTicketInAppData
    {
        public bool IsCompleted;
        public string ItemIdForPurchase;
        public PurchaseModule.PurchaseResult PurchaseResult;

        [JsonIgnore]
        public bool IsPurchaseItem => !string.IsNullOrEmpty(ItemIdForPurchase);

        [JsonIgnore]
        public CatalogItem ItemForPurchase => PlayFabCatalogsCtrl.GetCatalogItem("5", ItemIdForPurchase);
    }
}
