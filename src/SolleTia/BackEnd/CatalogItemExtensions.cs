using System.Linq;
using Network.Purchases;
using PlayFab.ClientModels;
using UI.UGUI;

namespace SolleTia.BackEnd
{
    /// <summary>
    /// Kinds of catalogue items, told by their class, tags, bundle and id.
    /// </summary>
    public static class CatalogItemExtensions
    {
        public const string CHIP_ITEM_CLASS = "PersonalChip";
        public const string CHIP_ID_PREFIX = "Chip-";
        public const string PURCHASABLE_TAG = "purchasable";

        public static bool IsChip(this CatalogItem catalogItem)
        {
            return catalogItem?.ItemClass == CHIP_ITEM_CLASS;
        }

        /// <summary>
        /// A chip's id is "Chip-" and its character's id; other items have no character (null).
        /// </summary>
        public static string GetCharacterId(this CatalogItem catalogItem)
        {
            if (!catalogItem.IsChip() || catalogItem.ItemId == null || !catalogItem.ItemId.StartsWith(CHIP_ID_PREFIX))
                return null;
            return catalogItem.ItemId.Substring(CHIP_ID_PREFIX.Length);
        }

        public static bool IsBundle(this CatalogItem catalogItem)
        {
            return catalogItem?.Bundle?.BundledItems != null;
        }

        public static bool IsGun(this CatalogItem catalogItem)
        {
            return catalogItem?.ItemClass == PlayFabInventoryCtrl.ITEM_CLASS_GUN;
        }

        /// <summary>
        /// The bare-hands gun is the default one, which every hero holds and nobody is granted.
        /// </summary>
        public static bool IsGunHands(this CatalogItem catalogItem)
        {
            return catalogItem.IsGun() && catalogItem.ItemId == GunManager.DEFAULT_GUN_ID;
        }

        /// <summary>
        /// Items tagged "purchasable" are bought for real money (once), so they are not granted for
        /// free.
        /// </summary>
        public static bool IsPurchasableItem(this CatalogItem catalogItem)
        {
            return catalogItem?.Tags != null && catalogItem.Tags.Contains(PURCHASABLE_TAG);
        }

        /// <summary>Heroes are sold as items of class "character" or "characterPremium".</summary>
        public static bool IsCharacter(this CatalogItem catalogItem)
        {
            return catalogItem?.ItemClass == "character" || catalogItem?.ItemClass == "characterPremium";
        }

        /// <summary>The item's real-money price: its "RM" price in cents, in currency units (499 gives 4.99); 0 without one.</summary>
        public static float GetRealMoneyPrice(this CatalogItem catalogItem)
        {
            uint cents = 0;
            if (catalogItem?.VirtualCurrencyPrices != null)
                catalogItem.VirtualCurrencyPrices.TryGetValue(PurchaseModule.REAL_MONEY_CODE, out cents);
            return cents / 100f;
        }

        /// <summary>The catalogue item of the bundle's first item, or null when there is none.</summary>
        public static CatalogItem GetFirstBundledItem(this CatalogItem catalogItem)
        {
            var firstItemId = catalogItem?.Bundle?.BundledItems?.FirstOrDefault();
            return firstItemId == null ? null : PlayFabCatalogsCtrl.FindCatalogItem(firstItemId);
        }
    }
}
