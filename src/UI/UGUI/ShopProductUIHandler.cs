/*
 * Base behaviour for a shop slot bound to one catalog item by catalogId and productId. Each time
 * the object is enabled, or Refresh is called, it looks up the item. InitItem then skips removed
 * items, creates the graphic, reads the exclusive tags and the price, and calls ShowPrice.
 * Subclasses override InitItem, ShowPrice, PlayerHasItem and InitGraphic to change parts of that
 * path. IsAvailable and IsValideItemByPlatform decide from tags whether a slot should be listed;
 * clicks, selection scaling and the alpha fades for clothes are handled here too.
 */
using System;
using System.Collections.Generic;
using SolleTia.BackEnd;
using PlayFab.ClientModels;
using PlayFab.Json;
using UI.Buttons;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityHelpers;

namespace UI.UGUI
{
    public static class ExclusiveItemProviderExtensions
    {
        /// <summary>
        /// Maps a provider to its localization key; any other value gives an empty string.
        /// </summary>
        public static string GetLocalizationDescription(this ExclusiveItemProvider item) {
            switch (item) {
                case ExclusiveItemProvider.DailyReward:
                    return "daily_reward_unique_description";
                case ExclusiveItemProvider.LegendaryRank:
                    return "playfab_item_info_legendary_hats";
                case ExclusiveItemProvider.Premium:
                    return "playfab_item_info_premium_hats";
                default:
                    return string.Empty;
            }
        }
    }

    public class ShopProductUIHandler : MonoBehaviour, IPointerClickHandler
    {
        public const string TAG_CODE_PLATFORM_IOS = "ios";
        public const string TAG_CODE_PLATFORM_ANDROID = "android";
        public const string TAG_CODE_EXCLUSIVE = "exclusive";
        public const string TAG_CODE_REWARD = "reward";
        public const string TAG_CODE_UNIQUE_REWARD = "unique-reward";
        public const string CUSTOM_DATA_CODE_AVAILABLE_FROM_SEASON = "AvailableFromSeason";
        public const string CUSTOM_DATA_CODE_SORTING_NAME = "SortName";
        public const string TAG_REMOVED_ITEM = "remove";
        public const string TAG_HIDED_ITEM = "hide";
        public const string TAG_COMMON_NOW_ITEM = "common-now";
        public const string TAG_PROVIDER_LEGENDARY = "legendary";
        public const string TAG_PROVIDER_DAILY_REWARD = "daily-reward";
        public const string TAG_PROVIDER_PREMIUM_HAT = "premium-hat";

        /// <summary>
        /// Only ever set to true, by IsAvailable or InitItem, so it stays true for the life of the
        /// instance.
        /// </summary>
        public bool IsRemoved { get; private set; }
        public bool IsVirtualCurrency { get; protected set; }
        public string ProductCurrencyName { get; protected set; }
        /// <summary>
        /// Raw catalog price; ShowPrice divides it by DividePriceTo for display.
        /// </summary>
        public uint ProductPrice { get; protected set; }
        /// <summary>
        /// Set in InitItem to 100 for RM and to 1 for every other currency.
        /// </summary>
        public float DividePriceTo { get; protected set; }
        /// <summary>
        /// Called with this slot on every pointer click while it is set.
        /// </summary>
        public Action<ShopProductUIHandler> onClick;

        public GameObject priceObj;
        public GameObject priceGDSprite;
        public GameObject priceMOSprite;
        public GameObject priceRMObj;
        public GameObject exclusiveObj;

        public string productId;
        public string catalogId = "5";
        /// <summary>
        /// Can be preset in the inspector; InitItem sets it when the exclusive tag is present and
        /// never clears it.
        /// </summary>
        public bool exclusiveItem;
        /// <summary>
        /// Default items still get a slot when the catalog lookup fails, and they never show a
        /// price.
        /// </summary>
        public bool defaultItem;
        public bool vkExclusive;
        protected bool isPremiumItem;
        /// <summary>
        /// Set from provider tags by SetExclusiveItemProvider; null until one has been seen.
        /// </summary>
        public ExclusiveItemProvider? ItemProvider;

        [Header("if not seted - create graphic from playfab")]
        public GameObject graphicObject;

        /// <summary>
        /// Created by ShopClothesUIHandler.Awake; SelectCloth does nothing while it is null.
        /// </summary>
        protected AlphaTweenerReplace alphaTweenerReplace;

        public void OnPointerClick(PointerEventData eventData)
        {
            if (onClick != null)
            {
                onClick(this);
            }
        }

        /// <summary>
        /// Items with null tags are valid everywhere. On iOS an item tagged android but not ios is
        /// rejected, and on Android the reverse; an item tagged with both, or with neither, passes.
        /// On any other platform, such as the editor, a non-null tag list always rejects the item.
        /// </summary>
        public static bool IsValideItemByPlatform(CatalogItem catalogItem)
        {
            bool valide = true;
            if (catalogItem.Tags != null)
            {
                bool tagAndroid = catalogItem.Tags.Contains(TAG_CODE_PLATFORM_ANDROID);
                bool tagIos = catalogItem.Tags.Contains(TAG_CODE_PLATFORM_IOS);

                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    if (tagAndroid && !tagIos)
                        valide = false;
                }

                else if (Application.platform == RuntimePlatform.Android)
                {
                    if (tagIos && !tagAndroid)
                        valide = false;
                }
                else
                    valide = false;
            }

            return valide;
        }

        protected bool selected;

        /// <summary>
        /// Starts a ScaleTweenerReplace toward scale 1 when selected and 0.75 when not; setting the
        /// same value again does nothing.
        /// </summary>
        public virtual bool Selected
        {
            get { return selected; }
            set
            {
                if (selected == value)
                    return;

                selected = value;

                if (value == true)
                {
                    ScaleTweenerReplace.Begin(gameObject, 0.2f, Vector3.one);
                }
                else
                {
                    ScaleTweenerReplace.Begin(gameObject, 0.2f, Vector3.one * 0.75f);
                }
            }
        }

        protected bool selectClothValue;

        /// <summary>
        /// Fades through alphaTweenerReplace: true passes from 1 and to 0, false passes from 0 and
        /// to 1, with zero duration when force is set. Repeating the current value is ignored, and
        /// selectClothValue starts false, so a first call with false does nothing.
        /// </summary>
        public void SelectCloth(bool value, bool force, float duration = 0)
        {
            if (selectClothValue == value)
                return;

            // For clothes slots the tweener is created here if Awake has not made it yet.
            if (alphaTweenerReplace == null && this is ShopClothesUIHandler)
            {
                Awake();
            }

            if (alphaTweenerReplace == null)
            {
                return;
            }

            // Recorded only once a tweener exists, so a call that returned above can be retried.
            selectClothValue = value;

            float dur = force ? 0 : duration;
            int from = value ? 1 : 0;
            int to = value ? 0 : 1;
            alphaTweenerReplace.SetParameters(dur, from, to);
            alphaTweenerReplace.Tween();
        }

        protected Transform glow;

        protected virtual void Awake()
        {
        }

        /// <summary>
        /// Shrinks a slot left at unit scale to 0.8; any other scale is kept.
        /// </summary>
        protected virtual void Start()
        {
            if (transform.localScale == Vector3.one)
            {
                transform.localScale = Vector3.one * 0.8f;
            }
        }


        /// <summary>
        /// Reruns the catalog lookup and InitItem through OnEnable.
        /// </summary>
        public virtual void Refresh()
        {
            OnEnable();
        }

        /// <summary>
        /// Hidden or removed tags reject the item and set IsRemoved. Unique rewards are listed when
        /// they have a provider tag or the common-now tag, and otherwise only once owned. Rewards
        /// are listed when owned or when no AvailableFromSeason is given. Items with no tags pass.
        /// </summary>
        public virtual bool IsAvailable(CatalogItem catalogItem)
        {
            if (catalogItem?.Tags != null)
            {
                // removed item          
                if (catalogItem.Tags.Contains(TAG_HIDED_ITEM) || catalogItem.Tags.Contains(TAG_REMOVED_ITEM))
                {
                    IsRemoved = true;
                    return false;
                }
                
                if (catalogItem.Tags.Contains(TAG_CODE_UNIQUE_REWARD))
                {
                    // Also records ItemProvider as a side effect.
                    SetExclusiveItemProvider(catalogItem.Tags);
                    if (ItemProvider != null)
                    {
                        //items obtaining manualy
                        return true;
                    }
                    
                    if (catalogItem.Tags.Contains(TAG_COMMON_NOW_ITEM))
                    {
                        //items obtaining manualy
                        return true;
                    }
                    
                    //if player has item
                    return PlayerHasItem(catalogItem);
                }

                if (catalogItem.Tags.Contains(TAG_CODE_REWARD))
                {
                    if (PlayerHasItem(catalogItem))
                    {
                        return true;
                    }

                    JsonObject cData = catalogItem.GetCustomData();
                    if (cData == null || !cData.ContainsKey(CUSTOM_DATA_CODE_AVAILABLE_FROM_SEASON))
                    {
                        return true;
                    }

                    // Convert.ToInt32 of a null string is 0, so a non-string value makes the item
                    // available from season 0. With a needed season of 3 and a current season of
                    // 2, the item is hidden.
                    int neededSeason = Convert.ToInt32(cData[CUSTOM_DATA_CODE_AVAILABLE_FROM_SEASON] as string);
                    return PlayFabSeasonCtrl.GetCurrentSeasonIndex() >= neededSeason;
                }
            }

            return true;
        }

        protected virtual void OnEnable()
        {
            // A default item missing from the catalog gets a bare CatalogItem with only its
            // version and id, so it can still be set up; any other missing item is not
            // initialised.
            CatalogItem catalogItem = PlayFabCatalogsCtrl.GetCatalogItem(catalogId, productId);
            if (catalogItem == null)
            {
                Debug.Log("Can't find product: " + productId + " in catalog" + catalogId);
                if (defaultItem)
                {
                    catalogItem = new CatalogItem
                    {
                        CatalogVersion = catalogId,
                        ItemId = productId
                    };
                }
                else
                {
                    return;
                }
            }

            InitItem(catalogItem);
        }

        protected virtual void InitItem(CatalogItem catalogItem)
        {
            if (catalogItem?.Tags != null)
            {
                // Removed items stop before any graphic or price is set up.
                if (catalogItem.Tags.Contains(TAG_HIDED_ITEM) || catalogItem.Tags.Contains(TAG_REMOVED_ITEM))
                {
                    IsRemoved = true;
                    return;
                }
            }

            InitGraphic(catalogItem);

            // The premium flag is only set inside this branch, next to the exclusive flag and the
            // provider.
            if (catalogItem.Tags != null && catalogItem.Tags.Contains(TAG_CODE_EXCLUSIVE))
            {
                exclusiveItem = true;
                SetExclusiveItemProvider(catalogItem.Tags);
                if (catalogItem.Tags.Contains(TAG_PROVIDER_PREMIUM_HAT))
                {
                    isPremiumItem = true;
                }
            }

            // Named after productId unless custom data supplies a SortName value.
            gameObject.name = productId;

            JsonObject cData = catalogItem.GetCustomData();
            if (cData != null && cData.ContainsKey(CUSTOM_DATA_CODE_SORTING_NAME))
            {
                gameObject.name = cData[CUSTOM_DATA_CODE_SORTING_NAME] as string;
            }

            bool realPriceExisting = catalogItem.RealCurrencyPrices != null && catalogItem.RealCurrencyPrices.Count > 0;
            bool virtualPriceExisting = catalogItem.VirtualCurrencyPrices != null && catalogItem.VirtualCurrencyPrices.Count > 0;
            exclusiveObj.SetActiveSafe(exclusiveItem);

            //jak wymagane unikalne odblokowanie to nie pokazujemy ceny
            if (exclusiveItem || defaultItem || !realPriceExisting && !virtualPriceExisting)
            {
                HidePrice();
                return;
            }

            // Real currency prices take priority, and only the first key is read, so {"GD": 250}
            // gives currency GD and price 250.
            var priceList = realPriceExisting ? catalogItem.RealCurrencyPrices : catalogItem.VirtualCurrencyPrices;

            var priceListKeys = new List<string>(priceList.Keys);

            if (priceListKeys.Count > 0) //w rzeczywistości nie powinno być więcej niż 1 element
            {
                ProductCurrencyName = priceListKeys[0];
                ProductPrice = priceList[ProductCurrencyName];
            }

            // For example, an RM price of 199 shows as 1.99.
            DividePriceTo = (ProductCurrencyName == "RM") ? 100 : 1;
            ShowPrice(catalogItem);
        }

        /// <summary>
        /// Walks every tag, so the last provider tag in the list wins; ItemProvider is left
        /// unchanged when none match.
        /// </summary>
        protected virtual void SetExclusiveItemProvider(List<string> tags)
        {
            foreach (string i in tags)
            {
                switch (i)
                {
                    case TAG_PROVIDER_LEGENDARY:
                        ItemProvider = ExclusiveItemProvider.LegendaryRank;
                        break;
                    case TAG_PROVIDER_DAILY_REWARD:
                        ItemProvider = ExclusiveItemProvider.DailyReward;
                        break;
                    case TAG_PROVIDER_PREMIUM_HAT:
                        ItemProvider = ExclusiveItemProvider.Premium;
                        break;
                }
            }
        }

        protected virtual void ShowPrice(CatalogItem catalogItem)
        {
            // Both price objects start hidden, so at most one of them ends up active.
            HidePrice();

            // Store-purchasable products show the localized store price text, and only once the
            // purchaser reports ready.
            if (Network.Purchases.PurchaseModule.IsPurchasableItem(productId))
            {
                if (!priceRMObj) return;

                priceRMObj.GetComponentInChildren<Text>().text =
                    Network.Purchases.PurchaseModule.GetProductLocalizedInfo(productId);
                priceRMObj.SetActive(Network.Purchases.PurchaseModule.IsPurchaserReady);
                return;
            }

            if (!priceObj)
            {
                return;
            }

            priceObj.SetActive(true);
            // Format G prints the shortest form: 250 shows as 250 and 1.99 as 1.99.
            priceObj.GetComponentInChildren<Text>().text = (ProductPrice / DividePriceTo).ToString("G");
            // Each sprite is active only for its own currency code, so any other code shows
            // neither.
            priceMOSprite.SetActiveSafe(ProductCurrencyName == "MO");
            priceGDSprite.SetActiveSafe(ProductCurrencyName == "GD");
        }

        protected virtual void HidePrice()
        {
            priceObj.SetActiveSafe(false);
            priceRMObj.SetActiveSafe(false);
        }

        /// <summary>
        /// Ownership here is presence in the inventory; ShopCollectedProductUIHandler narrows this
        /// for collectibles.
        /// </summary>
        protected virtual bool PlayerHasItem(CatalogItem catalogItem)
        {
            return PlayFabInventoryCtrl.GetItemById(catalogItem.ItemId) != null;
        }


        /// <summary>
        /// An inspector-assigned graphicObject is kept. Otherwise the new graphic is centred, and
        /// the callback reorders the children.
        /// </summary>
        protected virtual void InitGraphic(CatalogItem catalogItem)
        {
            if (graphicObject) return;

            graphicObject = UIFactory.CreateItem(catalogItem, gameObject, UIFactory.GraphicType.ShopProduct,
                CreatingChestCallback);
            graphicObject.SetImageOnCenter();
        }

        //change order of layout and chest, so alpha tween could works properly
        private void CreatingChestCallback(GameObject target)
        {
            // Moves the first child to sibling index 1, so it draws after the child that was
            // second.
            gameObject.transform.GetChild(0).SetSiblingIndex(1);
        }

        /// <summary>
        /// The base treats any item the player lacks as ready; ShopCollectedProductUIHandler also
        /// requires enough parts.
        /// </summary>
        public virtual bool IsPlayerHasItemToReadyForCreation(CatalogItem catalogItem)
        {
            return !PlayerHasItem(catalogItem);
        }

        /// <summary>
        /// Builds the same bare CatalogItem as OnEnable for default items missing from the catalog.
        /// </summary>
        public bool IsPlayerHasItemToReadyForCreation()
        {
            var item = PlayFabCatalogsCtrl.GetCatalogItem(catalogId, productId);
            if (item == null && defaultItem)
            {
                item = new CatalogItem
                {
                    CatalogVersion = catalogId,
                    ItemId = productId
                };
            }
            return IsPlayerHasItemToReadyForCreation(item);
        }

        /// <summary>
        /// Reward-tagged items are never collectible. Otherwise the answer is true for
        /// ShopCollectedProductUIHandler and its subclasses, such as ShopClothesUIHandler.
        /// </summary>
        public virtual bool IsCollectibleItem()
        {
            CatalogItem catalog = PlayFabCatalogsCtrl.GetCatalogItem(catalogId, productId);
            if (catalog != null && catalog.Tags != null && catalog.Tags.Contains(TAG_CODE_REWARD))
                return false;

            return this is ShopCollectedProductUIHandler;
        }
    }
}
