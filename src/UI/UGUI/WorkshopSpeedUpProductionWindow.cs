/*
 * Shows the instant-production window for one workshop slot, opened through the static
 * OnInstantProduce action with the slot index. While the panel is active, LateUpdate reads that
 * slot's in-production info every frame, builds the item graphic once and recomputes the remaining
 * time and instant price. It closes the panel when the slot is empty or the item is due.
 * requestInProgress is set around both purchase and ad requests, and it stops ClosePanel from
 * hiding the window until a response arrives.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using SolleTia.BackEnd;
using Core.Helpers;
using UI.UGUI;
using PlayFab;
namespace UI.UGUI
{
    public class WorkshopSpeedUpProductionWindow : MonoBehaviour
    {
        /// <summary>
        /// The action is static, so other UI can open the window without a reference. Every
        /// instance subscribes to it in Awake.
        /// </summary>
        public static Action<int> OnInstantProduce;
        [SerializeField]
        private GameObject panel;
        [SerializeField]
        private GameObject progressionObject;
        [SerializeField]
        private GameObject buttonsPanel;
        [SerializeField]
        private Text timerValueText;
        [SerializeField]
        private Text instantProductionPriceText;
        [SerializeField]
        private Image moneyIcon;
        [SerializeField]
        private Image detailsIcon;
        [SerializeField]
        private GameObject graphicHolder;
        [SerializeField]
        private AdsButton adsButton;
        [SerializeField]
        private Text itemName;
        private int slotIndex;
        private bool requestInProgress;
        /// <summary>
        /// Holds the last computed instant price and currency, which are reused when the purchase
        /// button is pressed.
        /// </summary>
        private int realPrice;
        private string currencyName;
        private void OnInstantProduceImplementation(int slotIndex)
        {
            this.slotIndex = slotIndex;
            adsButton.ConfigureWorkshopSpeedUpAds(slotIndex);
            panel.SetActive(true);
        }
        public void OnClickInstantProduceButton()
        {
            // Uses currencyName and realPrice from the latest refresh. If the balance is short, it
            // shows a warning and sends no request.
            if (!SolleTia.BackEnd.PlayFabUserInfoCtrl.ValidateCurrency(currencyName, realPrice))
            {
                var message = SolleTia.BackEnd.PlayFabUserInfoCtrl.GetCurrencyMistmatch(currencyName, realPrice);
                WorkshopPanel.ShowNoMoneyWarning(message, currencyName);
                return;
            }
            OnPlayFabRequest();
            SolleTia.BackEnd.PlayFabWorkshopCtrl.InstantProduceItem(slotIndex, realPrice,InstantProdeceItemCallback);
        }
        private void InstantProdeceItemCallback()
        {
            // The response must clear requestInProgress first; otherwise ClosePanel would return
            // early and leave the window open.
            OnPlayFabResponse();
            ClosePanel();
        }
        public void ClosePanel()
        {
            if (requestInProgress) return;
            panel.SetActive(false);
            // Clearing the holder makes LateUpdate rebuild the graphic the next time the window
            // opens.
            graphicHolder.DestroyAllChilds();
        }
        private void Awake()
        {
            progressionObject.SetActive(false);
            OnInstantProduce += OnInstantProduceImplementation;
            SolleTia.BackEnd.AdsCtrl.OnAdsSettingsGeted += OnAdsSettingsGeted;
            // Called once directly, so the ads button is set up even if the settings arrived
            // before this Awake.
            OnAdsSettingsGeted();
        }
        private void OnAdsSettingsGeted()
        {
            
            adsButton.InitializeAdsButton(SolleTia.BackEnd.AdsCtrl.AdsType.WorkshopSpeedUpAds, ShowAdsCallback,OnClickShowAds);
        }

        private void OnClickShowAds()
        {
            OnPlayFabRequest();
        }

        private void ShowAdsCallback(bool b)
        {
            // The ad result is ignored, and the buttons come back either way.
            OnPlayFabResponse();
        }

        private void OnDestroy()
        {
            // Without these unsubscribes, the static events would keep calling into a destroyed
            // window.
            OnInstantProduce -= OnInstantProduceImplementation;
            SolleTia.BackEnd.AdsCtrl.OnAdsSettingsGeted -= OnAdsSettingsGeted;
        }
        private void LateUpdate()
        {
            if (!panel.activeSelf) return;

            var workshopReadyItemInfo = WorkshopPanel.GetInProductionItemInfoFromSlot(slotIndex);
            if (workshopReadyItemInfo != null)
            {
                // The graphic is built only while the holder is empty. If the catalog entry or the
                // graphic is missing, it returns and tries again next frame.
                if (graphicHolder.transform.childCount == 0)
                {
                    var catalog= PlayFabCatalogsCtrl.GetCatalogItem(workshopReadyItemInfo.ItemUIInfo.CatalogName,workshopReadyItemInfo.ItemUIInfo.ItemId);
                    if (catalog == null) return;
                    UIHelper.SetItemDescription(catalog,itemName);
                    var itemGraphic = UIFactory.CreateItem(catalog, graphicHolder, UIFactory.GraphicType.Workshop);
                    if (itemGraphic == null) return;


                    itemGraphic.SetImageOnCenter();
               }

                RefreshInProductionHandlerInfo(workshopReadyItemInfo);
            }
            else
            {
                ClosePanel();
            }
        }
        private void OnPlayFabRequest()
        {
            requestInProgress = true;
            progressionObject.SetActive(true);
            buttonsPanel.SetActive(false);
        }
        private void OnPlayFabResponse()
        {
            progressionObject.SetActive(false);
            buttonsPanel.SetActive(true);
            requestInProgress = false;
        }

        private void RefreshInProductionHandlerInfo(WorkshopInProductionItemInfo inProductionItemInfo)
        {

            // No ready time yet, so the window shows the full duration and the full instant price.
            if (!inProductionItemInfo.InProductionItemInfo.ReadyTime.HasValue)
            {
                var maximalTime = inProductionItemInfo.ItemUIInfo.ItemInfo.TimeSeconds;
                var timer = new TimeSpan(0, 0, maximalTime);
                currencyName = inProductionItemInfo.ItemUIInfo.ItemInfo.InstantCurrency;
                realPrice = inProductionItemInfo.ItemUIInfo.ItemInfo.InstantPrice;

                SetValues(currencyName, realPrice, timer);
                return;
            }

            var date = inProductionItemInfo.InProductionItemInfo.ReadyTime.Value.ToDateTimeFromJavaMilliseconds();
            if (PlayFabCtrl.ServerTime >= date)
            {
                ClosePanel();
                return;
            }
            var timerTimeSpan = date - PlayFabCtrl.ServerTime;
            var maximaleAvailableSeconds = inProductionItemInfo.ItemUIInfo.ItemInfo.TimeSeconds;
            var maximalPrice = inProductionItemInfo.ItemUIInfo.ItemInfo.InstantPrice;
            currencyName=inProductionItemInfo.ItemUIInfo.ItemInfo.InstantCurrency;
            var maxTimeSpan= new TimeSpan(0, 0, inProductionItemInfo.ItemUIInfo.ItemInfo.TimeSeconds);

            // Remaining time longer than the full duration is shown capped at the full duration
            // and the full price.
            if (timerTimeSpan> maxTimeSpan)
            {
                SetValues(currencyName,maximalPrice, maxTimeSpan);
            }
            else
            {
                // The price scales with the remaining time in truncating integer math. For
                // example, 150 s left of 600 at price 40 gives 150*40/600 = 10.
                realPrice = ((int)timerTimeSpan.TotalSeconds * maximalPrice) / maximaleAvailableSeconds;
                SetValues(currencyName, realPrice, timerTimeSpan);
            }              
        }

        private void SetValues(string currencyName,int price,TimeSpan timerTimeSpan)
        {
            // The icons follow the currency code: one for MO, one for GD, and neither for any
            // other code.
            moneyIcon.enabled = (currencyName == "MO");
            detailsIcon.enabled = currencyName == "GD";
            instantProductionPriceText.text = price.ToString();
            timerValueText.text = timerTimeSpan.TimeSpanForGay();
        }
    }
}
