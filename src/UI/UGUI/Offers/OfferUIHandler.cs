/*
 * Builds and refreshes one offer card in the UI: its item slots, bonus, old and current price,
 * remaining purchase count, countdown, and a post-purchase preview mode. OfferUIInfo holds the
 * offer data and formats its prices. PriceUIDetails groups the objects shown for one currency. The
 * caller lays out slots with CreateSlotsFromPattern and fills the card with ConfigureOfferUI,
 * which stores the info that OfferId, IsOfferExpired and the buy flow read later. Awake subscribes
 * to the purchase result event on OffersPurchaseManager, a matching result reconfigures the card,
 * and OnDestroy unsubscribes and notifies the owner.
 */
using System;
using System.Linq;
using Assets.Scripts.UI.Common;
using Core.Helpers;
using JetBrains.Annotations;
using Newtonsoft.Json;
using SolleTia.BackEnd;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace UI.UGUI.Offers
{
    /// <summary>
    /// savedOfferUIInfo is a struct field, so it holds a copy; later changes to the caller's
    /// OfferUIInfo are not seen unless they are passed in again.
    /// </summary>
    public class OfferUIHandler : MonoBehaviour
    {
        [SerializeField] private GameObject offerSlotPrefab;
        [SerializeField] private Text timerText;
        [SerializeField] private Text bonusValueText;
        [SerializeField] private Text oldPriceText;
        [SerializeField] private Image oldPriceBillsImage;
        [SerializeField] private GameObject progressionObject;
        [SerializeField] private Text itemsLeftCounter;
        [SerializeField] private Text titleText;
        [SerializeField] private PriceUIDetails[] offerPriceUIDetails;
        [SerializeField] private Button closeButton;
        [SerializeField] private GameObject bonusBlock;
        [SerializeField] private GameObject pricesBlock;
        
        /// <summary>
        /// Once set to true by IsOfferExpired, nothing here clears it again.
        /// </summary>
        private bool offerExpired = false;
        /// <summary>
        /// Set by ConfigureForInfoPreview; it makes BuyOfferCallback leave the preview layout
        /// untouched.
        /// </summary>
        private bool isPreviewOffer = false;
        private PlayFab.Json.JsonObject savedOfferJson;
        [SerializeField] private RectMask2D rectMask2D;

        /// <summary>
        /// One small slot receives several items; it is reused until its Filled flag is true, and
        /// then a new slot is created.
        /// </summary>
        private OfferSlot lastCreatedSmallSlot;

        /// <summary>
        /// Reads the saved struct, so it is null until ConfigureOfferUI has run.
        /// </summary>
        public string OfferId
        {
            get { return savedOfferUIInfo.Id; }
        }
        
        /// <summary>
        /// Raised from OnDestroy with this handler, so the owner can drop its reference.
        /// </summary>
        public Action<OfferUIHandler> OnDestroyUiOfferHandler;

        private OfferUIInfo savedOfferUIInfo;

        /// <summary>
        /// Replaces only the end time and the left counter; the title, bonus and prices keep their
        /// configured values.
        /// </summary>
        public void UpdateCounterAndTimerEndValue(OfferUIInfo fakeOfferUIInfo)
        {
            savedOfferUIInfo.EndTime = fakeOfferUIInfo.EndTime;
            ConfigureLeftCount(fakeOfferUIInfo);
        }
        
        public void SetCustomScale(Vector3 scale)
        {
            gameObject.transform.localScale = scale;
        }
        
        /// <summary>
        /// A null pattern falls back to the layout that is chosen from the item count.
        /// </summary>
        public void CreateSlotsFromPattern(string[] items, [CanBeNull] string pattern)
        {
            if (pattern == null)
            {
                CreateSlotsWithoutPattern(items);
                return;
            }
            CreateSlotsWithPattern(items, pattern);
        }
        
        /// <summary>
        /// The info must be stored first, because ConfigurePrices reads the field and not a
        /// parameter.
        /// </summary>
        public void ConfigureOfferUI(OfferUIInfo newOfferUIInfo)
        {
            savedOfferUIInfo = newOfferUIInfo;
            ConfigureStaticInfo(savedOfferUIInfo);
            ConfigureLeftCount(savedOfferUIInfo);
            ConfigurePrices();
        }

        /// <summary>
        /// Besides answering, it hides or updates the timer text, so calling it repeatedly drives
        /// the countdown. An offer without an EndTime never expires here. The comparison uses the
        /// EndTime getter, so the offer counts as expired one minute before the stored end.
        /// </summary>
        public bool IsOfferExpired()
        {
            if (offerExpired) return true;
            
            if (savedOfferUIInfo.EndTime.HasValue)
            {
                var timeLeft = savedOfferUIInfo.EndTime.Value - DateTime.UtcNow;
                if (savedOfferUIInfo.EndTime.Value < DateTime.UtcNow)
                {
                    timerText.SetGameObjectActiveSafe(false);
                    offerExpired = true;
                    return true;
                }
                
                timerText.SetGameObjectActiveSafe(true);
                timerText.text = StringFormatHelper.TimeSpanForGay(timeLeft, false, 2u);
                return false;
            }
            
            timerText.SetGameObjectActiveSafe(false);
            return false;
        }

        /// <summary>
        /// Turns the card into a post-purchase view: prices, progress, timer, bonus and counter are
        /// hidden; the mask object is shown with masking off; and the close button is shown and
        /// wired to the callback.
        /// </summary>
        public void ConfigureForInfoPreview(Action<Button> callback)
        {
            isPreviewOffer = true;
            foreach (var offerPriceUIDetail in offerPriceUIDetails)
            {
                offerPriceUIDetail.EnableObjects(false);
            }
            progressionObject.SetActive(false);
            timerText.SetGameObjectActiveSafe(false);
            bonusBlock.SetActive(false);
            pricesBlock.SetActive(false);
            itemsLeftCounter.enabled = false;
            rectMask2D.enabled = false;
            rectMask2D.gameObject.SetActive(true);
            SetTitle("offers_purchase_successful");
            closeButton.gameObject.SetActive(true);
            closeButton.AddListener(callback);
        }

        /// <summary>
        /// Hides the title, the progress indicator, the mask object and the close button; only
        /// SetTitle shows the title again.
        /// </summary>
        private void ConfigureStaticInfo(OfferUIInfo offerInfo)
        {
            bonusValueText.text = OffersConfigureHelper.GetBonusValue(offerInfo).ToString();
            oldPriceText.text = offerInfo.GetFormattedOldPrice();
            oldPriceBillsImage.enabled = Network.Purchases.PurchaseManagers.StringCurrencyExtensions.IsHardCurrency(offerInfo.Currency);
            progressionObject.SetActive(false);
            rectMask2D.gameObject.SetActive(false);
            closeButton.gameObject.SetActive(false);
            titleText.enabled = false;
        }

        /// <summary>
        /// Sets the text directly, then turns off the UILocalizedText component on the title before
        /// enabling it.
        /// </summary>
        private void SetTitle(string localizationKey)
        {
            titleText.text = Localization.Get(localizationKey, true);
            titleText.GetComponent<UILocalizedText>().enabled = false;
            titleText.enabled = true; 
        }

        /// <summary>
        /// With PayCount of zero or less the counter is hidden; otherwise it shows remaining over
        /// total, e.g. PayCount 3 and BoughtTimes 1 give "2/3".
        /// </summary>
        private void ConfigureLeftCount(OfferUIInfo offerInfo)
        {
            if (offerInfo.PayCount <= 0)
            {
                itemsLeftCounter.enabled = false;
                return;
            }
            var leftItemsCount = offerInfo.PayCount - offerInfo.BoughtTimes;
            itemsLeftCounter.enabled = true;
            itemsLeftCounter.text = String.Format("{0}/{1}", leftItemsCount, offerInfo.PayCount);
            
        }
        
        /// <summary>
        /// IAP offers are matched against the entry named "RM"; other currencies are matched by
        /// their own name. Only the matching entry's objects end up enabled.
        /// </summary>
        private void ConfigurePrices()
        {
            var currencyToCompare =
                savedOfferUIInfo.Currency == "IAP" ? "RM" : savedOfferUIInfo.Currency;
            var currentPriceDetail = offerPriceUIDetails.FirstOrDefault(priceDetails => priceDetails.CompareCurrency(currencyToCompare));
            
            currentPriceDetail.SetPrice(savedOfferUIInfo.GetFormatedPrice());
            
            foreach (var offerPriceUIDetail in offerPriceUIDetails)
            {
                offerPriceUIDetail.EnableObjects(offerPriceUIDetail == currentPriceDetail);
            }
        }

        /// <summary>
        /// An item gets a big slot when its id contains "Character" but not "Chip", or when the
        /// pattern has 'X' at its index. With pattern "X.." and items a, b, c, item a is big and b
        /// and c share a small slot if it is not full. Items past the pattern's length follow only
        /// the id rule.
        /// </summary>
        private void CreateSlotsWithPattern(string[] items, string pattern)
        {
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i].Contains("Character") && !items[i].Contains("Chip") ||
                    (pattern.Length > i && pattern[i] == 'X'))
                {
                    CreateBigOfferSlot(items[i]);
                }
                else
                {
                    CreateSmallOfferSlot(items[i]);
                }
            }
        }
        
        /// <summary>
        /// With an odd item count the first item is big whatever its id, e.g. 3 items give one big
        /// slot and then small ones; with 4 items only "Character" ids without "Chip" are big.
        /// </summary>
        private void CreateSlotsWithoutPattern(string[] items)
        {
            var needCreateBigSlot = items.Length % 2 != 0;
            foreach (var item in items)
            {
                if (needCreateBigSlot || item.Contains("Character") && !item.Contains("Chip"))
                {
                    CreateBigOfferSlot(item);
                    needCreateBigSlot = false;
                }
                else
                {
                    CreateSmallOfferSlot(item);
                }
            }
        }

        /// <summary>
        /// Looks the item up in the catalog first; otherwise it strips a "fake:" prefix and uses
        /// the gameplay item info. The slot is created before either lookup.
        /// </summary>
        private void CreateBigOfferSlot(string itemId)
        {
            var slot = CreateOfferSlot();
            var catalogItem = GetCatalogItem(itemId);
            if (catalogItem != null)
            {
                slot?.SetItemInfoIntoBigSlot(catalogItem);
            }
            else
            {
                if (itemId.StartsWith("fake"))
                {
                    itemId = itemId.Replace("fake:", "");
                }
                var gameplayItem = UnlockableItemsManager.GameplayItems.GetGameplayItemInfo(itemId);
                slot?.SetItemInfoIntoBigSlot(gameplayItem);
            }
        }

        /// <summary>
        /// A slot is created before the lookups, so when neither source knows the id, the error is
        /// logged after the slot already exists.
        /// </summary>
        private void CreateSmallOfferSlot(string itemId)
        {
            if (lastCreatedSmallSlot == null || lastCreatedSmallSlot.Filled) lastCreatedSmallSlot = CreateOfferSlot();
            var catalogItem = GetCatalogItem(itemId);
            if (catalogItem != null)
            {
                lastCreatedSmallSlot?.SetItemInfoIntoSmallSlot(catalogItem);
                return;
            }
            
            if (itemId.StartsWith("fake"))
            {
                itemId = itemId.Replace("fake:", "");
            }
            var gameplayItem = UnlockableItemsManager.GameplayItems.GetGameplayItemInfo(itemId);
            if (gameplayItem != null)
            {
                lastCreatedSmallSlot?.SetItemInfoIntoSmallSlot(gameplayItem);
                return;
            }
            
            Debug.LogError("Can't find visual for offer! Id= " + itemId);
        }
        
		/// <summary>
		/// Expects "first:second". Any other split count turns into {"5", first piece}, so "Sword"
		/// becomes ("5", "Sword") and "a:b:c" becomes ("5", "a").
		/// </summary>
		private CatalogItem GetCatalogItem(string item)
		{
			var split = item.Split(':');
			if (split.Length != 2) split = new[] {"5", split[0]};
			// A '#' in the first part builds a local currency item instead of a catalog lookup,
			// e.g. "#GD:100" gives ItemId "GD" with CustomData "100"; only GD and MO are accepted.
			if (split[0].Contains('#'))
			{
				var currency = split[0].Replace("#", "");
				if (currency != "GD" && currency != "MO")
				{
					Debug.LogError("Wrong currency pattern in offer!");
					return null;
				}
				return new CatalogItem
				{
					ItemClass = "currency",
					ItemId = currency,
					CustomData = split[1],
				};
			}

			return PlayFabCatalogsCtrl.GetCatalogItem(split[0], split[1]);
		}

        /// <summary>
        /// Instantiates the slot prefab as a child of this card's GameObject.
        /// </summary>
        private OfferSlot CreateOfferSlot()
        {
            return UIHelper.AddChild(this.gameObject, offerSlotPrefab).GetComponent<OfferSlot>();
        }

        /// <summary>
        /// Swaps the prices for the progress indicator and starts the purchase; the result comes
        /// back through BuyOfferCallback.
        /// </summary>
        public void OnClickBuyButton()
        {
            ShowProgression();
            Network.Purchases.PurchaseManagers.OffersPurchaseManager.CreateTicket(savedOfferUIInfo);
            CurrencyDisplay.EnableAutoCounting(false);
        }
        
        /// <summary>
        /// The event reaches every handler, so results for other offer ids are ignored. The result
        /// flag and the error are not read: reconfiguring hides the progress indicator and
        /// re-enables the matching price entry.
        /// </summary>
        private void BuyOfferCallback(bool result, OfferUIInfo offer, PlayFabError error)
        {
            if (savedOfferUIInfo.Id != offer.Id)
            {
                return;
            }

            if (isPreviewOffer)
            {
                return;
            }

            ConfigureOfferUI(savedOfferUIInfo);
        }

        private void ShowProgression()
        {
            foreach (var offerPriceUIDetail in offerPriceUIDetails)
            {
                offerPriceUIDetail.EnableObjects(false);
            }
            progressionObject.SetActive(true);
        }

        /// <summary>
        /// Must be paired with the unsubscription in OnDestroy, or the event keeps a reference to a
        /// destroyed handler.
        /// </summary>
        protected void Awake()
        {
            Network.Purchases.PurchaseManagers.OffersPurchaseManager.BuyCallBack += BuyOfferCallback;
        }

        protected void OnDestroy()
        {
            OnDestroyUiOfferHandler?.Invoke(this);
            Network.Purchases.PurchaseManagers.OffersPurchaseManager.BuyCallBack -= BuyOfferCallback;
        }
    }

    /// <summary>
    /// Holds the objects shown for one currency; CompareCurrency is an exact string match on
    /// currencyName.
    /// </summary>
    [Serializable]
    public class PriceUIDetails
    {
        [SerializeField] private string currencyName;
        [SerializeField] private GameObject button;
        [SerializeField] private GameObject icon;
        /// <summary>
        /// Defaults to an empty array, so the loop in EnableObjects runs zero times when nothing is
        /// assigned.
        /// </summary>
        [SerializeField] private GameObject[] relatedObjects = new GameObject[0];
        [SerializeField] private Text price;

        
        /// <summary>
        /// Unassigned button, icon or related objects are skipped.
        /// </summary>
        public void EnableObjects(bool value)
        {
            if (button != null)
            {
                button.SetActive(value);
            }

            if (icon != null)
            {
                icon.SetActive(value);
            }

            foreach (var relatedObject in relatedObjects)
            {
                if (relatedObject != null)
                {
                    relatedObject.SetActive(value);
                }
            }
        }

        public void SetPrice(string priceString)
        {
            price.text = priceString;
        }
        
        public bool CompareCurrency(string otherCurrencyName)
        {
            return currencyName == otherCurrencyName;
        }
    }
    
    /// <summary>
    /// JsonIgnore keeps the EndTime property out of Newtonsoft JSON output.
    /// </summary>
    [Serializable]
    public struct OfferUIInfo
    {
        [JsonIgnore]
        public DateTime? EndTime
        {
            get 
            {
                // Returns the stored time minus one minute, e.g. a stored 12:00 reads as 11:59.
                return endTime.HasValue ? endTime.Value.AddMinutes(-1) : (DateTime?)null;
            }
            set
            {
                endTime = value;
            }

        }

        private DateTime? endTime;
        public DateTime? ShowTime;
        public string Id;
        public string Currency;
        public float Price;
        public float OldPrice;
        public int PayCount;
        public int BoughtTimes;
        public string IAP;
        public string BannerImageType;
        public string DisplayPattern;
        public string NameForSorting;
        public string[] Items;
        public string Type;
        public string Subtype;

        /// <summary>
        /// For IAP with the store ready, the store's localized price string is used as is.
        /// Otherwise Price is formatted with "#0.##" (4.5 gives "4.5", 10 gives "10"), and the
        /// suffix is empty for currencies other than IAP.
        /// </summary>
        public string GetFormatedPrice()
        {
            if (Currency == "IAP" && Network.Purchases.PurchaseModule.IsPurchaserReady)
            {
                return Network.Purchases.PurchaseModule.GetProductLocalizedInfo(Network.Purchases.PurchaseModule.PurchasableItemPrefix() + IAP);
            }

            return Price.ToString("#0.##") + GetHackCurrencySyfix();
        }

        public string GetFormattedOldPrice()
        {
            if (Currency == "IAP" && Network.Purchases.PurchaseModule.IsPurchaserReady)
            {
                var product = Network.Purchases.PurchaseModule.GetProduct(Network.Purchases.PurchaseModule.PurchasableItemPrefix() + IAP);
                if (product != null && product.availableToPurchase)
                {
                    // Scales the store price by the price ratio, e.g. a store price of 2.99 with
                    // Price 1 and OldPrice 2 gives 5.98 plus the currency suffix.
                    var valueInCoins = OldPrice / Price;
                    return (product.metadata.localizedPrice * (decimal) valueInCoins).ToString("#0.##") + GetHackCurrencySyfix();
                }
            }

            return (OldPrice).ToString("#0.##") + GetHackCurrencySyfix();
        }

        /// <summary>
        /// Empty for currencies other than IAP; " $" when the store is not ready; otherwise the
        /// symbol is taken from the store's price string.
        /// </summary>
        private string GetHackCurrencySyfix()
        {
            if (Currency != "IAP")
            {
                return "";
            }
            
            if (Network.Purchases.PurchaseModule.IsPurchaserReady)
            {
                return GetHackCurrencySyfix(Network.Purchases.PurchaseModule.PurchasableItemPrefix() + IAP);
            }

            return " " + "$";
        }

        /// <summary>
        /// A static variant that takes the full product id; when the store is not ready or the
        /// product is unavailable, it returns the bare number without a suffix.
        /// </summary>
        public static string GetFormatedIAPOldPrice(string iap, float oldPrice, float price)
        {
            if (Network.Purchases.PurchaseModule.IsPurchaserReady)
            {
                var product = Network.Purchases.PurchaseModule.GetProduct(iap);
                if (product != null && product.availableToPurchase)
                {
                    var valueInCoins = oldPrice / price;
                    return (product.metadata.localizedPrice * (decimal) valueInCoins).ToString("#0.##") +
                           GetHackCurrencySyfix(iap);
                }
            }

            return (oldPrice).ToString("#0.##");
        }

        /// <summary>
        /// Removes digits, spaces and separators from the localized price so that only the currency
        /// marks remain, e.g. "$1.99" gives " $" and "1,99 €" gives " €".
        /// </summary>
        private static string GetHackCurrencySyfix(string iap)
        {
            var localizedPrice = Network.Purchases.PurchaseModule.GetProductLocalizedInfo(iap);
            var wordsToRemove = new[] {" ", "1", "2", "3", "4", "5", "6", "7", "8", "9", "0", ".", ",", ":", ";", "'", "|", @"\", @"/"};
            foreach (var wordToRemove in wordsToRemove)
            {
                localizedPrice = localizedPrice.Replace(wordToRemove, string.Empty);
            }
            return " " + localizedPrice;
        }
    }
}
