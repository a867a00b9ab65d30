/*
 * Serializable ticket part that names a target catalog item. TargetItem looks the item up by id on
 * every access and, like IsPurchasableItem, is not written to JSON.
 */
using System;
using Newtonsoft.Json;
using SolleTia.BackEnd;
using PlayFab.ClientModels;

namespace Network.Purchases.TicketData
{
    [Serializable]
    public struct PurchasableItemData
    {
        public bool IsCompleted;
        public string TargetItemId;

        [JsonIgnore]
        public CatalogItem TargetItem => PlayFabCatalogsCtrl.FindCatalogItem(TargetItemId);

        [JsonIgnore]
        public bool IsPurchasableItem => !string.IsNullOrEmpty(TargetItemId);
    }
}
