/*
 * Drives one workshop slot widget. ConfigureWorkshopItemUI stores a WorkshopItemUIInfo, subscribes
 * to its state changes, builds the item graphic, and then shows only the parts and buttons that
 * fit the slot's state. RefreshInProductionHandlerInfo updates the countdown and skip price from
 * server time. Button clicks check free slots and currency, then wrap each PlayFabWorkshopCtrl
 * call in WorkshopPanel request and response events. The icon's material is cloned once before it
 * is greyed, so the change stays on this icon.
 */
using System;
using Core.Helpers;
using Core.PlayFab.Structures;
using SolleTia.BackEnd;
using Tutorial.DynamicTutorial;
using UnityEngine;
using UnityEngine.UI;
using Core.ClientMigration.Math;

namespace UI.UGUI
{
    public class WorkshopItemUIHandler : MonoBehaviour
    {
        [SerializeField]
        private GameObject factoryItemsHolder;
        [SerializeField]
        private GameObject charcaterIconsHolder;
        [SerializeField]
        private GameObject contentAmountPanel;
        [SerializeField]
        private GameObject timerPanel;
        [SerializeField]
        private GameObject lockedSlotPart;
        [SerializeField]
        private GameObject lockedContentPart;
        [SerializeField]
        private Image chipIcon;
        [SerializeField]
        private Text emptySlotText;
        [SerializeField]
        private Text lockedSlotByLevelText;
        [SerializeField]
        private Text contentAmountText;
        [SerializeField]
        private Text timerText;
        [SerializeField]
        private Text lockedContentText;
        /// <summary>
        /// Each entry is tied to a handler state. SetPriceForState, EnableButtonForState and
        /// DisableAllButtons receive the whole array.
        /// </summary>
        [SerializeField]
        private WorkShopButtonsInfo[] buttonsInfo;

        [SerializeField]
        private GameObject progressionObject;

        private WorkshopItemUIInfo workshopItemInfo;
        private Image graphicSprite;
        /// <summary>
        /// Becomes true once graphicSprite holds its own material copy. The grayscale reset in
        /// ReadyForProduction checks it, so it never writes to an uncloned material.
        /// </summary>
        private bool materialIsCloned;
        /// <summary>
        /// Holds the last computed skip cost: the remaining-time cost while an item is producing,
        /// or the instant price when no ready time is known.
        /// </summary>
        private int realPrice;

        /// <summary>
        /// Reads the stored info, so it is only usable after ConfigureWorkshopItemUI.
        /// </summary>
        public WorkshopHandlerState State => workshopItemInfo.HandlerState;
        public string Id => workshopItemInfo.ItemId;

        /// <summary>
        /// The graphic is created before ConfigureHandler because the ContentLocked branch greys
        /// graphicSprite, which CreateGraphic assigns.
        /// </summary>
        public void ConfigureWorkshopItemUI(WorkshopItemUIInfo workshopItemUIInfo)
        {
            workshopItemInfo = workshopItemUIInfo;
            workshopItemInfo.OnItemStateChange += OnItemStateChange;
            CreateGraphic(workshopItemUIInfo);
            ConfigureHandler(workshopItemUIInfo);
        }

        /// <summary>
        /// Only these two states rebuild the widget. Moves into any other state leave the parts as
        /// they are.
        /// </summary>
        private void OnItemStateChange(WorkshopHandlerState workshopHandlerState)
        {
            if (workshopHandlerState == WorkshopHandlerState.ReadyForProduction || workshopHandlerState == WorkshopHandlerState.ContentLocked)
                ConfigureHandler(workshopItemInfo);
        }

        /// <summary>
        /// Returns true once server time reaches the ready time. With no ready time, it stores the
        /// instant price and returns false. If the time remaining is longer than the item's full
        /// production time, it returns false and changes nothing. Example: TimeSeconds 600 with 300
        /// s left updates the timer and prices CalculateCost(300). With 900 s left, 900 &gt; 600,
        /// so it returns false.
        /// </summary>
        public bool RefreshInProductionHandlerInfo(WorkshopInProductionItemInfo inProductionItemInfo)
        {
            if (!inProductionItemInfo.InProductionItemInfo.ReadyTime.HasValue)
            {
                realPrice = inProductionItemInfo.ItemUIInfo.ItemInfo.InstantPrice;
                return false;
            }
            // ReadyTime is Java-style epoch milliseconds. It is converted to DateTime so it can be
            // compared with PlayFab server time.
            var productionEndTime = inProductionItemInfo.InProductionItemInfo.ReadyTime.Value.ToDateTimeFromJavaMilliseconds();
            DateTime serverTime = PlayFabCtrl.ServerTime;

            var isProduced = serverTime >= productionEndTime;

            if (!isProduced)
            {
                var offlineTime = new TimeSpan(0, 0, inProductionItemInfo.ItemUIInfo.ItemInfo.TimeSeconds);
                var timeSpan = productionEndTime - serverTime;

                if (timeSpan > offlineTime)
                    return false;

                // The cast truncates the seconds, so 299.8 s is priced as 299.
                realPrice = SkipsEntitiesMathHelper.CalculateCost((int)timeSpan.TotalSeconds);
                timerText.text = StringFormatHelper.TimeSpanForGay(timeSpan, false, 2);
                // The in-production button is priced in the item's regular Currency, not in
                // InstantCurrency.
                WorkshopExtensions.SetPriceForState(buttonsInfo, WorkshopHandlerState.InProduction, inProductionItemInfo.ItemUIInfo.ItemInfo.Currency, realPrice);
            }
            return isProduced;
        }

        /// <summary>
        /// Free slots are checked before money. When money is short, the warning gets a callback
        /// that retries the add with the hard-currency transfer flag set.
        /// </summary>
        public void OnAddButtonClick()
        {
            if (!PlayFabWorkshopCtrl.HasFreeSlots())
            {
                WorkshopPanel.ShowNotEnoughSlotsWarning?.Invoke();
                return;
            }

            if (!PlayFabUserInfoCtrl.ValidateCurrency(workshopItemInfo.ItemInfo.Currency, workshopItemInfo.ItemInfo.Price))
            {
                WorkshopPanel.ShowNoMoneyWarning(PlayFabUserInfoCtrl.GetCurrencyMistmatch(workshopItemInfo.ItemInfo.Currency, workshopItemInfo.ItemInfo.Price), workshopItemInfo.ItemInfo.Currency, () => TryAddItemToQueue(true));
                return;
            }

            TryAddItemToQueue(false);
        }

        /// <summary>
        /// Does nothing when the catalog name or item id is missing, as with slots built without a
        /// catalog item. The request event fires before the call, and OnPlayFabResponse is passed
        /// as the completion callback. The fourth argument is one of two fixed labels, chosen by
        /// IsChipItem.
        /// </summary>
        void TryAddItemToQueue(bool transferToHardCurrency)
        {
            if (!string.IsNullOrEmpty(workshopItemInfo.CatalogName) && !string.IsNullOrEmpty(workshopItemInfo.ItemId))
            {
                OnPlayFabRequest();
                WorkshopPanel.AddItemInQueue?.Invoke();
                PlayFabWorkshopCtrl.AddItemToWorkShop(workshopItemInfo.ItemId, workshopItemInfo.CatalogName, workshopItemInfo.SlotIndex, workshopItemInfo.IsChipItem ? "чип" : "ресурс", workshopItemInfo.ItemInfo.Currency, workshopItemInfo.ItemInfo.Price, OnPlayFabResponse, transferToHardCurrency);
            }
        }

        /// <summary>
        /// The tutorial is finished on every click, before any check. For an item already in
        /// production, the speed-up window opens through its event, with no currency check here.
        /// Otherwise InstantCurrency and InstantPrice are validated before the instant-produce
        /// request.
        /// </summary>
        public void OnInstantProdecuButtonClick()
        {
            DynamicTutorialsController.Instance.FinishTutorial(DynamicTutorialType.WorkShopTutorial, false);
            var currency = workshopItemInfo.ItemInfo.InstantCurrency;

            if (State.InProduction())
            {
                WorkshopSpeedUpProductionWindow.OnInstantProduce?.Invoke(workshopItemInfo.SlotIndex);
                return;
            }

            var price = workshopItemInfo.ItemInfo.InstantPrice;

            if (!PlayFabUserInfoCtrl.ValidateCurrency(currency, price))
            {
                WorkshopPanel.ShowNoMoneyWarning(PlayFabUserInfoCtrl.GetCurrencyMistmatch(currency, price), currency);
                return;
            }

            OnPlayFabRequest();
            PlayFabWorkshopCtrl.InstantProduceItem(workshopItemInfo.SlotIndex, price, OnPlayFabResponse);
        }

        /// <summary>
        /// Only requests a workshop info refresh, bracketed by the request and response events.
        /// </summary>
        public void OnGetButtonClick()
        {
            OnPlayFabRequest();
            PlayFabWorkshopCtrl.RefreshWorkshopInfo(OnPlayFabResponse);
        }

        /// <summary>
        /// Builds the graphic only for states that need one. graphicSprite stays null if the info
        /// has no catalog item.
        /// </summary>
        private void CreateGraphic(WorkshopItemUIInfo workshopItemUiInfo)
        {
            if (WorkshopExtensions.NeedGraphic(workshopItemUiInfo.HandlerState))
            {
                workshopItemUiInfo.CreateGraphic(factoryItemsHolder, charcaterIconsHolder, out graphicSprite);
                contentAmountText.text = workshopItemUiInfo.Amount.ToString();
            }
        }

        /// <summary>
        /// Hiding everything first means no part from the previous state survives a rebuild. An
        /// Empty slot shows its one-based number, so index 0 shows "1".
        /// </summary>
        private void ConfigureHandler(WorkshopItemUIInfo itemUiInfo)
        {
            DisableAllParts();

            EnableNeededParts(itemUiInfo);

            switch (itemUiInfo.HandlerState)
            {
                case WorkshopHandlerState.SlotLocked:
                    lockedSlotByLevelText.text = itemUiInfo.GetLockedSlotText();
                    break;
                case WorkshopHandlerState.ContentLocked:
                    SetGrayScaleIcon();
                    lockedContentText.text = itemUiInfo.GetLockedContentText();
                    break;
                case WorkshopHandlerState.Empty:
                    emptySlotText.text = (itemUiInfo.SlotIndex + 1).ToString();
                    break;
                case WorkshopHandlerState.ReadyForProduction:
                    // Clears the grayscale set while the content was locked. It touches only a
                    // material already cloned for this icon.
                    if (materialIsCloned && graphicSprite != null)
                        graphicSprite.material.SetFloat("_IsGrayscale", 0.0f);
                    timerText.text = StringFormatHelper.TimeSpanForGay(new TimeSpan(0, 0, itemUiInfo.ItemInfo.TimeSeconds), false, 2);
                    buttonsInfo?.SetPriceForState(itemUiInfo.HandlerState, itemUiInfo.ItemInfo.Currency, itemUiInfo.ItemInfo.Price);
                    break;
                case WorkshopHandlerState.InProductionReady:
                    timerText.text = StringFormatHelper.TimeSpanForGay(new TimeSpan(0, 0, itemUiInfo.ItemInfo.TimeSeconds), false, 2);
                    buttonsInfo?.SetPriceForState(itemUiInfo.HandlerState, itemUiInfo.ItemInfo.InstantCurrency, itemUiInfo.ItemInfo.InstantPrice);
                    break;
            }
        }

        /// <summary>
        /// chipIcon and progressionObject stay off, because nothing here turns them back on.
        /// </summary>
        private void EnableNeededParts(WorkshopItemUIInfo itemUiInfo)
        {
            factoryItemsHolder.SetActive(WorkshopExtensions.NeedGraphic(itemUiInfo.HandlerState));
            charcaterIconsHolder.SetActive(WorkshopExtensions.NeedGraphic(itemUiInfo.HandlerState));
            contentAmountPanel.SetActive(itemUiInfo.HandlerState.IsContentUnlocked() && itemUiInfo.IsChipItem);
            timerPanel.SetActive(itemUiInfo.HandlerState.NeedTimerAndPrice());
            lockedContentPart.SetActive(itemUiInfo.HandlerState.IsContentLocked());
            lockedSlotPart.SetActive(itemUiInfo.HandlerState == WorkshopHandlerState.SlotLocked);
            emptySlotText.enabled = itemUiInfo.HandlerState == WorkshopHandlerState.Empty;
            chipIcon.enabled = false;
            buttonsInfo?.EnableButtonForState(itemUiInfo.HandlerState);
        }

        private void DisableAllParts()
        {
            factoryItemsHolder.SetActive(false);
            charcaterIconsHolder.SetActive(false);
            contentAmountPanel.SetActive(false);
            timerPanel.SetActive(false);
            lockedSlotPart.SetActive(false);
            lockedContentPart.SetActive(false);
            progressionObject.SetActive(false);
            emptySlotText.enabled = false;
            chipIcon.enabled = false;
            buttonsInfo?.DisableAllButtons();
        }

        private void OnPlayFabRequest() => WorkshopPanel.OnPlayFabRequest?.Invoke();
        private void OnPlayFabResponse() => WorkshopPanel.OnPlayFabResponse?.Invoke();

        /// <summary>
        /// Clones the material first, so the grayscale flag never changes a material shared with
        /// other images.
        /// </summary>
        private void SetGrayScaleIcon()
        {
            PrepareGrayScaleMaterials();

            if (graphicSprite != null)
                graphicSprite.material.SetFloat("_IsGrayscale", 1.0f);
        }

        /// <summary>
        /// Instantiate copies the material. Later calls reuse that copy.
        /// </summary>
        private void PrepareGrayScaleMaterials()
        {
            if (materialIsCloned)
                return;

            if (graphicSprite != null)
            {
                var material = Instantiate(graphicSprite.material);
                graphicSprite.material = material;
                materialIsCloned = true;
            }
        }

        /// <summary>
        /// Re-reads the state each time the widget is enabled. A changed state raises
        /// OnItemStateChange and may rebuild the widget. The info is still null before
        /// configuration.
        /// </summary>
        void OnEnable()
        {
            workshopItemInfo?.TryRefreshState();
        }

        /// <summary>
        /// Unsubscribes so the info object stops calling back into a destroyed handler.
        /// </summary>
        void OnDestroy()
        {
            if (workshopItemInfo != null)
                workshopItemInfo.OnItemStateChange -= OnItemStateChange;
        }
    }
}
