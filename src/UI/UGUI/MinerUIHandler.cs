/*
 * Drives one miner panel from a MinerUIInfo. ConfigureMinerUI fills the title, bonus and currency
 * icons, then picks one of two layouts: the sale/popup layout with prices, rewards, the old price
 * and an animator state, or the active-miner layout with timers and claim/close buttons. Update
 * then refreshes timers and buttons every frame against PlayFabCtrl.ServerTime. Buy and claim
 * clicks call PlayFabMinerCtrl, show a progress object and set requested, which blocks
 * reconfiguration until BuyMinerCallback clears it and re-applies the saved info. Prices are
 * refreshed again when the purchase module reports initialization.
 */
using System;
using Assets.Scripts.UI.Common;
using Core.Helpers;
using JetBrains.Annotations;
using Network.Purchases;
using Network.Purchases.PurchaseManagers;
using SolleTia.BackEnd;
using PlayFab.ClientModels;
using UI.UGUI.Offers;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace UI.UGUI
{
    using System;
    using PlayFab;
    using UnityEngine;
    using UnityEngine.UI;

    public class MinerUIHandler : MonoBehaviour
    {
        [SerializeField] private Text titleText;
        [SerializeField] private Text bonusValueText;
        [SerializeField] private Text oldPriceText;
        [SerializeField] private GameObject progressionObject;
        [SerializeField] private RectTransform windowTransform;
        
        /// <summary>
        /// Values serialized under the field name priceUiDetails still load into this array.
        /// </summary>
        [FormerlySerializedAs("priceUiDetails")] [SerializeField]
        private PriceUIDetails[] buttonPriceUIDetails;

        /// <summary>
        /// Each of these arrays holds one entry per currency. ConfigurePrices shows the entries
        /// whose currency matches and hides the rest.
        /// </summary>
        [SerializeField] private PriceUIDetails[] instantPriceUIDetails;
        [SerializeField] private PriceUIDetails[] perDayPriceUIDetails;
        [SerializeField] private PriceUIDetails[] perDayPriceUIDetails_SecondCurrency;
        [SerializeField] private PriceUIDetails[] oldPriceUIDetails;

        [SerializeField] private Text[] longTimeText;

        [Space, SerializeField] private Text nextRewardTimer;
        [SerializeField] private Text lifeTimeTimer;

        [SerializeField] private Transform graphicHolder;
        [SerializeField] private RectMask2D rectMask2D;
        [SerializeField] private GameObject commonInfoPart;
        [SerializeField] private GameObject bottomPart;
        [SerializeField] private GameObject bonusPart;
        [SerializeField] private GameObject activeMinerInfoPart;
        [SerializeField] private GameObject activeBottomInfoPart;
        [SerializeField] private Text grantedCurrencyCountText;
        [SerializeField] private Text grantedCurrencyCountText_SecondCurrency;
        [SerializeField] private Button closeButton;
        [SerializeField] private Button claimButton;

        /// <summary>
        /// Null until the first ConfigureMinerUI call. Update's two helpers return early while it
        /// is null.
        /// </summary>
        private MinerUIInfo savedMinerUIInfo;

        [SerializeField] private Image detailsImage;
        [SerializeField] private Image moneyImage;

        [SerializeField] private Image detailsImage_SecondCurrency;
        [SerializeField] private Image moneyImage_SecondCurrency;

        /// <summary>
        /// True from a buy or claim click until BuyMinerCallback runs. While it is true,
        /// ConfigureMinerUI ignores incoming info so the progress view is not overwritten.
        /// </summary>
        private bool requested;
        [SerializeField] private Text discountTimerText;

        private Animator animator;

        /// <summary>
        /// Fetches the Animator on this GameObject on first use and caches it.
        /// </summary>
        private Animator Animator
        {
            get
            {
                if (this.animator == null)
                {
                    this.animator = this.GetComponent<Animator>();
                }

                return this.animator;
            }
        }

        /// <summary>
        /// False when no info has been configured yet.
        /// </summary>
        public bool IsNextPartReady => this.savedMinerUIInfo?.IsNextPartReady() ?? false;

        /// <summary>
        /// Configure miner panel to active show
        /// </summary>
        public void ConfigureMinerUI(MinerUIInfo minerUIInfo)
        {
            // Info that arrives during a pending request is dropped, not queued. BuyMinerCallback
            // clears requested before it reconfigures with the saved info.
            if (this.requested)
            {
                return;
            }

            // Stored before configuring, because ConfigureMinerWithViewMode and SetInfoForSale
            // read the field rather than the argument.
            this.savedMinerUIInfo = minerUIInfo;

            this.ConfigureStaticInfo(this.savedMinerUIInfo);
            this.ConfigureMinerWithViewMode(minerUIInfo.MinerViewMode);
        }

        /// <summary>
        /// Active-miner mode shows the active info and bottom parts and hides the sale parts; the
        /// other modes do the opposite. The animator is disabled in active mode, so the currency
        /// animation states play only for sale and popup views.
        /// </summary>
        private void ConfigureMinerWithViewMode(MinerViewMode viewMode)
        {
            this.activeMinerInfoPart.SetActive(viewMode == MinerViewMode.ViewForActiveMiner);
            this.activeBottomInfoPart.SetActive(viewMode == MinerViewMode.ViewForActiveMiner);
            this.bottomPart.SetActive(viewMode != MinerViewMode.ViewForActiveMiner);
            this.commonInfoPart.SetActive(viewMode != MinerViewMode.ViewForActiveMiner);
            this.bonusPart.SetActive(viewMode != MinerViewMode.ViewForActiveMiner);
            this.rectMask2D.enabled = false;
            this.Animator.enabled = viewMode != MinerViewMode.ViewForActiveMiner;
            switch (viewMode)
            {
                case MinerViewMode.ViewForActiveMiner:
                    break;
                case MinerViewMode.ViewForSale:
                case MinerViewMode.ViewForPopup:
                    this.SetInfoForSale(this.savedMinerUIInfo);
                    // Removing and then re-adding the handler keeps exactly one subscription, even
                    // though ConfigureMinerUI runs again after every purchase callback. Removing a
                    // handler that is not subscribed does nothing.
                    PlayFabMinerCtrl.OnBuyNewMiner -= this.BuyMinerFromPopupCallback;
                    PlayFabMinerCtrl.OnBuyNewMiner += this.BuyMinerFromPopupCallback;
                    break;
            }
        }

        /// <summary>
        /// Runs when the purchase module reports initialization, so the button and old-price
        /// entries pick up the store's localized strings.
        /// </summary>
        public void RefreshMinerPrice()
        {
            // GetIAP returns the discount product id when DiscountMiner is set, and the regular id
            // otherwise.
            string localizedRealPrice = PurchasableItemsManager.GetLocalizedPrice(this.savedMinerUIInfo.GetIAP());
            this.ConfigurePrices(this.buttonPriceUIDetails, "RM", localizedRealPrice);

            // The null-conditional passes a null product id when no purchasable item info exists.
            // The original price and the current buy price go into the formatted old price.
            string realPriceString = OfferUIInfo.GetFormatedIAPOldPrice(PurchasableItemsManager.GetPurchasableItemInfo(this.savedMinerUIInfo.GetIAP())?.IAPItemId,
                this.savedMinerUIInfo.OriginalPrice, this.savedMinerUIInfo.GetBuyPrice());

            this.ConfigurePrices(this.oldPriceUIDetails, "RM", realPriceString);
        }


        /// <summary>
        /// Fills the sale layout. LifeTimeDays goes into the localized "miner_within_days" format.
        /// The first daily currency is shown as its lifetime total, for example 50 per day over 30
        /// days shows 1500. Instant rewards use CurrencyInstantName and CurrencyInstantCount, which
        /// are the regular values even when DiscountMiner is set.
        /// </summary>
        private void SetInfoForSale(MinerUIInfo minerUIInfo)
        {
            // Display life time
            MathHelper.ForEach(this.longTimeText, text => text.text = string.Format(Localization.Get("miner_within_days"), minerUIInfo.LifeTimeDays));

            // Button entries matching "RM" receive the localized store price of the selected
            // product.
            this.ConfigurePrices(this.buttonPriceUIDetails, "RM", PurchasableItemsManager.GetLocalizedPrice(this.savedMinerUIInfo.GetIAP()));

            // Display instant reward
            this.ConfigurePrices(this.instantPriceUIDetails, minerUIInfo.CurrencyInstantName, minerUIInfo.CurrencyInstantCount.ToString());

            // Display per day First Currency
            this.ConfigurePrices(this.perDayPriceUIDetails, minerUIInfo.CurrenciesPerDay[0].CurrencyName,
                minerUIInfo.CurrenciesPerDay[0].GetCurrencyForAllTimeCount(minerUIInfo.LifeTimeDays).ToString());

            // Display second currency
            if (minerUIInfo.HasSecondCurency)
            {
                // Second-currency entries are filled only when the daily bundle has more than one
                // currency; otherwise all of them are hidden.
                this.ConfigurePrices(this.perDayPriceUIDetails_SecondCurrency, minerUIInfo.CurrenciesPerDay[1].CurrencyName,
                    minerUIInfo.CurrenciesPerDay[1].GetCurrencyForAllTimeCount(minerUIInfo.LifeTimeDays).ToString());
            }
            else
            {
                foreach (var p in this.perDayPriceUIDetails_SecondCurrency)
                {
                    p.EnableObjects(false);
                }
            }

            // The animator state depends on the currency count. Passing -1 as the layer plays the
            // first layer that has that state.
            string animationStateName = minerUIInfo.HasSecondCurency ? "TwoCurrencies" : "OneCurrency";
            this.Animator.Play(animationStateName, -1);

            //Enable oldIAPPrice
            string realPriceString = OfferUIInfo.GetFormatedIAPOldPrice(PurchasableItemsManager.GetPurchasableItemInfo(minerUIInfo.GetIAP())?.IAPItemId,
                minerUIInfo.OriginalPrice, minerUIInfo.GetBuyPrice());
            
            this.ConfigurePrices(this.oldPriceUIDetails, "RM", realPriceString);
        }

        /// <summary>
        /// Every call adds another listener and none is removed, so each registered callback runs
        /// on close. BuyMinerCallback also invokes onClick, so these callbacks run after a purchase
        /// or claim finishes.
        /// </summary>
        public void SetActionOnCloseMiner(Action callback)
        {
            this.closeButton.onClick.AddListener(() => { callback?.Invoke(); });
        }

        /// <summary>
        /// Resets the panel to a neutral state by hiding the progress object, both buttons, the
        /// graphic holder and the granted-count texts. For active miners, UpdateButtons turns them
        /// back on. The bonus text shows GetBenefit, a percentage rounded to tens.
        /// </summary>
        private void ConfigureStaticInfo(MinerUIInfo minerInfo)
        {
            this.CreateGraphicForReward(minerInfo);

            this.progressionObject.SetActive(false);
            this.bonusValueText.text = minerInfo.GetBenefit().ToString();
            this.progressionObject.SetActive(false);
            this.closeButton.gameObject.SetActive(false);
            this.claimButton.gameObject.SetActive(false);

            // Without a Name in the miner settings, the title keeps its existing text.
            if (minerInfo.NameLocalizationKey != null)
            {
                this.SetTitle(minerInfo.NameLocalizationKey);
            }

            this.graphicHolder.gameObject.SetActive(false);

            this.discountTimerText.enabled = false;
            this.grantedCurrencyCountText.enabled = false;
            this.grantedCurrencyCountText_SecondCurrency.enabled = false;
        }

        /// <summary>
        /// Reads CurrenciesPerDay[0], so the daily bundle needs at least one currency. A "GD" code
        /// shows the details icon and an "MO" code the money icon; any other code shows neither.
        /// </summary>
        private void CreateGraphicForReward(MinerUIInfo minerInfo)
        {
            uint grantsCount = minerInfo.CurrenciesPerDay[0].CurrencyCount;
            string grantsName = minerInfo.CurrenciesPerDay[0].CurrencyName;

            this.detailsImage.enabled = grantsName == "GD";
            this.moneyImage.enabled = grantsName == "MO";

            this.grantedCurrencyCountText.text = grantsCount.ToString();

            if (minerInfo.HasSecondCurency)
            {
                uint grantsCount_SecondCurrency = minerInfo.CurrenciesPerDay[1].CurrencyCount;
                string grantsName_SecondCurrency = minerInfo.CurrenciesPerDay[1].CurrencyName;

                this.detailsImage_SecondCurrency.enabled = grantsName_SecondCurrency == "GD";
                this.moneyImage_SecondCurrency.enabled = grantsName_SecondCurrency == "MO";

                this.grantedCurrencyCountText_SecondCurrency.text = grantsCount_SecondCurrency.ToString();
            }
            else
            {
                this.detailsImage_SecondCurrency.enabled = this.moneyImage_SecondCurrency.enabled = false;
            }
        }

        private void SetTitle(string localizationKey)
        {
            this.titleText.text = Localization.Get(localizationKey);
            // The UILocalizedText on the title is turned off after the miner's own localized name
            // has been written.
            this.titleText.GetComponent<UILocalizedText>().enabled = false;
        }

        /// <summary>
        /// Visits every entry, so several entries matching one currency all show the same string.
        /// </summary>
        private void ConfigurePrices(PriceUIDetails[] priceUIElements, string currencyName, string priceString)
        {
            foreach (PriceUIDetails priceUIDetails in priceUIElements)
            {
                if (priceUIDetails.CompareCurrency(currencyName))
                {
                    priceUIDetails.EnableObjects(true);
                    priceUIDetails.SetPrice(priceString);
                }
                else
                {
                    priceUIDetails.EnableObjects(false);
                }
            }
        }

        /// <summary>
        /// Adapts the argument-less OnBuyNewMiner event to BuyMinerCallback, which ignores its
        /// flag.
        /// </summary>
        private void BuyMinerFromPopupCallback()
        {
            this.BuyMinerCallback(true);
        }

        public void OnClickBuyButton()
        {
            // The progress view and requested flag are set before the server call. The result
            // comes back through OnBuyNewMiner, which is subscribed only in sale and popup modes.
            this.ShowProgression();
            PlayFabMinerCtrl.BuyMainer(this.savedMinerUIInfo.GetIAP());
        }

        public void OnClickClaimButton()
        {
            this.ShowProgression();
            // BuyMinerCallback is passed directly as the completion callback for claiming a part.
            PlayFabMinerCtrl.GiveOutPartMiner(this.BuyMinerCallback);
        }

        /// <summary>
        /// The result is ignored. requested is cleared first because ConfigureMinerUI returns early
        /// while it is true. The panel is then rebuilt and the close button's listeners run as if
        /// the user had closed it.
        /// </summary>
        private void BuyMinerCallback(bool result)
        {
            this.requested = false;
            this.progressionObject.SetActive(false);
            this.ConfigureMinerUI(this.savedMinerUIInfo);
            this.closeButton.onClick?.Invoke();
        }

        /// <summary>
        /// Hides the button prices and both buttons. While the progress object is active,
        /// UpdateButtons leaves the buttons untouched.
        /// </summary>
        private void ShowProgression()
        {
            foreach (var priceUIDetails in this.buttonPriceUIDetails)
            {
                priceUIDetails.EnableObjects(false);
            }

            this.claimButton.gameObject.SetActive(false);
            this.closeButton.gameObject.SetActive(false);

            this.progressionObject.SetActive(true);
            this.requested = true;
        }

        private void Update()
        {
            this.UpdateTimers(this.savedMinerUIInfo);
            this.UpdateButtons(this.savedMinerUIInfo);
        }

        protected void Awake()
        {
            // Subscribed here and removed in OnDestroy together with OnBuyNewMiner, so static
            // events do not call into a destroyed panel.
            PurchaseModule.OnInitializeCallback += this.PurchaserOnOnInitializeCallback;
        }
        
        protected void OnDestroy()
        {
            PurchaseModule.OnInitializeCallback -= this.PurchaserOnOnInitializeCallback;
            PlayFabMinerCtrl.OnBuyNewMiner -= this.BuyMinerFromPopupCallback;
        }

        private void PurchaserOnOnInitializeCallback()
        {
            this.RefreshMinerPrice();
        }

        /// <summary>
        /// Works only for active-miner info while the active info part is visible. The next-reward
        /// timer is set only when NextPartDate is known, and the lifetime text is EndTime minus the
        /// server time.
        /// </summary>
        private void UpdateTimers(MinerUIInfo uiInfo)
        {
            if (uiInfo == null || uiInfo.MinerViewMode != MinerViewMode.ViewForActiveMiner)
            {
                return;
            }

            if (this.activeMinerInfoPart.activeSelf)
            {
                if (uiInfo.NextPartDate != null)
                {
                    this.nextRewardTimer.enabled = true;
                    // NextPartWithServerTimeDifference also reads EndTime.Value.
                    this.nextRewardTimer.text = StringFormatHelper.TimeSpanForGay(uiInfo.NextPartWithServerTimeDifference);
                }
            }

            if (this.activeMinerInfoPart.activeSelf)
            {
                if (uiInfo.EndTime != null)
                {
                    this.lifeTimeTimer.text = PlayFabUtilities.GetDaysFromTimeSpan(uiInfo.EndTime.Value - PlayFabCtrl.ServerTime);
                }
            }
        }

        private void UpdateButtons(MinerUIInfo uiInfo)
        {
            if (uiInfo == null) return;

            // Sale and popup views show the discount timer only for a discount miner.
            if (uiInfo.MinerViewMode != MinerViewMode.ViewForActiveMiner)
            {
                this.discountTimerText.enabled = uiInfo.DiscountMiner;
                
                // Once DiscountExpiredDate has passed, the text is cleared and no countdown is
                // computed. Otherwise the remaining time is formatted, for example 2h30m left
                // gives a 02:30:00 span.
                if (PlayFabCtrl.ServerTime > PlayFabMinerCtrl.DiscountExpiredDate)
                {
                    this.discountTimerText.text = "";
                    return;
                }

                var leftTime = PlayFabMinerCtrl.DiscountExpiredDate - PlayFabCtrl.ServerTime;
                this.discountTimerText.text = StringFormatHelper.TimeSpanForGay(leftTime);
            }
            else
            {
                // While a request is pending, nothing changes here, so the buttons stay hidden
                // until BuyMinerCallback.
                if (this.progressionObject.activeSelf)
                {
                    return;
                }

                this.graphicHolder.gameObject.SetActive(true);

                this.grantedCurrencyCountText.enabled = true;
                this.grantedCurrencyCountText_SecondCurrency.enabled = uiInfo.HasSecondCurency;

                // The claim button replaces the close button once the next part is ready. The
                // activeSelf checks make each switch happen once rather than every frame.
                if (uiInfo.IsNextPartReady())
                {
                    if (this.claimButton.gameObject.activeSelf == false)
                    {
                        this.claimButton.gameObject.SetActive(true);
                        this.closeButton.gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (this.closeButton.gameObject.activeSelf == false)
                    {
                        this.claimButton.gameObject.SetActive(false);
                        this.closeButton.gameObject.SetActive(true);
                    }
                }
            }
        }
    }
}
