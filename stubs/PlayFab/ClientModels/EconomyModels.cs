// Stand-in for PlayFab's client SDK (PlayFab.ClientModels): the catalog, inventory, purchase, coupon, container and receipt models that the game uses.
using System;
using System.Collections.Generic;
using PlayFab.SharedModels;

namespace PlayFab.ClientModels
{
    /// <summary>
    /// PlayFab's CatalogItem also has DisplayName, Description and a Container with what unlocking
    /// it grants; this stub has none of them.
    /// </summary>
    public class CatalogItem
    {
        public string ItemId;
        public string ItemClass;
        public string CatalogVersion;
        public List<string> Tags;
        public string CustomData;
        public bool IsStackable;
        public Dictionary<string, uint> VirtualCurrencyPrices;
        public Dictionary<string, uint> RealCurrencyPrices;
        public CatalogItemBundleInfo Bundle;
        public CatalogItemConsumableInfo Consumable;
    }

    public class CatalogItemBundleInfo
    {
        public List<string> BundledItems;
        public List<string> BundledResultTables;
        public Dictionary<string, uint> BundledVirtualCurrencies;
    }

    public class CatalogItemConsumableInfo
    {
        public uint? UsageCount;
        /// <summary>Seconds that an instance lives after it is granted.</summary>
        public uint? UsagePeriod;
    }

    public class ItemInstance
    {
        public string ItemId;
        public string ItemInstanceId;
        public string ItemClass;
        public string CatalogVersion;
        public DateTime? PurchaseDate;
        public DateTime? Expiration;
        public int? RemainingUses;
        public int? UsesIncrementedBy;
        public List<string> BundleContents;
        public Dictionary<string, string> CustomData;
    }

    public class GetCatalogItemsRequest : PlayFabRequestCommon
    {
        public string CatalogVersion;
    }

    public class GetCatalogItemsResult : PlayFabResultCommon
    {
        public List<CatalogItem> Catalog;
    }

    public class GetUserInventoryRequest : PlayFabRequestCommon
    {
    }

    /// <summary>
    /// PlayFab's result also returns the VirtualCurrency balances; this stub carries only the
    /// items.
    /// </summary>
    public class GetUserInventoryResult : PlayFabResultCommon
    {
        public List<ItemInstance> Inventory;
    }

    public class PurchaseItemRequest : PlayFabRequestCommon
    {
        public string CatalogVersion;
        public string ItemId;
        public string VirtualCurrency;
        public int Price;
    }

    public class PurchaseItemResult : PlayFabResultCommon
    {
        public List<ItemInstance> Items;
    }

    public class ConsumeItemRequest : PlayFabRequestCommon
    {
        public string ItemInstanceId;
        public int ConsumeCount;
    }

    /// <summary>
    /// Empty in this stub; PlayFab's result returns the ItemInstanceId and its RemainingUses.
    /// </summary>
    public class ConsumeItemResult : PlayFabResultCommon
    {
    }

    public class UnlockContainerInstanceRequest : PlayFabRequestCommon
    {
        public string CatalogVersion;
        public string ContainerItemInstanceId;
    }

    public class UnlockContainerItemResult : PlayFabResultCommon
    {
        public List<ItemInstance> GrantedItems;
    }

    public class RedeemCouponRequest : PlayFabRequestCommon
    {
        public string CatalogVersion;
        public string CouponCode;
    }

    public class RedeemCouponResult : PlayFabResultCommon
    {
        public List<ItemInstance> GrantedItems;
    }

    public class ValidateGooglePlayPurchaseRequest : PlayFabRequestCommon
    {
        public string ReceiptJson;
        public string Signature;
        public string CurrencyCode;
        public uint? PurchasePrice;
    }

    public class ValidateGooglePlayPurchaseResult : PlayFabResultCommon
    {
    }

    public class ValidateIOSReceiptRequest : PlayFabRequestCommon
    {
        public string ReceiptData;
        public string CurrencyCode;
        public int PurchasePrice;
    }

    public class ValidateIOSReceiptResult : PlayFabResultCommon
    {
    }
}
