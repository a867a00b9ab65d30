/*
 * Shows a warning for an item whose upgrade is still running, with a live countdown and two ways
 * forward. One is paying "MO" currency to finish the running upgrade now; the other is spending
 * "GD" details to start an upgrade of the newly selected item. SetItemInfo must run first: it
 * records both item ids, reads the running upgrade's activation time and sets inited. Once inited
 * is set, Update refreshes the countdown and price every frame and closes the window when server
 * time passes activation. Both actions show the loading object and raise
 * OnProgressionStatusChanged with true before the server call, and with false in its callback.
 */
using System;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using SolleTia.CharacterUpgrades;
using UI.Buttons;
using Tutorial.DynamicTutorial;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class UpgradeWarningConflictWindow : MonoBehaviour
    {
        [SerializeField]
        private Text descriptionText;
        [SerializeField]
        private GameObject iconHolder;
        [SerializeField]
        private Text remainingTimeText;
        [SerializeField]
        private Text speedUpText;
        [SerializeField]
        private Text immediateIncreaseText;
        [SerializeField]
        private Text buyByScrapText;

        [SerializeField]
        private GameObject loadingObject;

        [SerializeField]
        private GameObject upgradePriceBlock;
        [SerializeField]
        private GameObject freeUpgradeBlock;

        [SerializeField]
        private GameObject upgradeNowButton;

        private string upgradedItemId;
        private string newSelectedItemId;
        
        public Action OnPanelClosed;

        /// <summary>
        /// True - progression is running, false - it's stoped
        /// </summary>
        public Action<bool> OnProgressionStatusChanged;

        private bool inited = false;

        private CharacteristicsValue currentCharacteristics;

        private DateTime activateTime;

        /// <summary>
        /// Setter only: true shows the loading indicator and hides the upgrade-now button, false
        /// does the reverse.
        /// </summary>
        public bool ProgressionState
        {
            set
            {
                loadingObject.SetActiveSafe(value);
                upgradeNowButton.SetActiveSafe(!value);
            }
        }

        public void SetItemInfo(string itemId, string newItemId)
        {
            ShowItemIcon(itemId, iconHolder);
            upgradedItemId = itemId;
            newSelectedItemId = newItemId;

            // This may be null; Update then skips the price label. activateTime then comes from a
            // newly constructed CharacteristicsValue.
            currentCharacteristics = PlayFabUpgradeCharacteristicsCtrl.GetUpgradeItem(itemId);
            //Update Title and description
            var itemInfo = UnlockableItemsManager.GameplayItems.GetGameplayItemInfo(itemId);
            ShowWindowTitleByItemType(itemInfo);

            var upgradeInfo = PlayFabUpgradeCharacteristicsCtrl.GetUpgradeItem(itemId) ?? new CharacteristicsValue();

            upgradeNowButton.SetActive(true);

            activateTime = upgradeInfo.TimeToActivate;

            // From here Update counts down and reprices every frame.
            inited = true;

            // If either block is unassigned, neither is toggled.
            if(upgradePriceBlock != null && freeUpgradeBlock != null)
            {
                bool upgradeIsFree = UpgradesDescriptionPanel.IsElementUpgradeAreFree(itemId);

                upgradePriceBlock.SetActive(!upgradeIsFree);
                freeUpgradeBlock.SetActive(upgradeIsFree);
            }
        }

        /// <summary>
        /// Only activates the object; its content comes from an earlier SetItemInfo call.
        /// </summary>
        public void ShowWindow(OnTapBuyPressed callback = null)
        {
            gameObject.SetActive(true);

        }

        [UsedImplicitly]
        public void OnPressSpeedUp()
        {
            // Free upgrades skip the balance check. Otherwise, a balance below CalculatePrice
            // opens the insufficient-funds window and returns before any loading state is set.
            var currentPfMoney = PlayFabUserInfoCtrl.GetCurrency("MO");

            bool upgradeIsFree = UpgradesDescriptionPanel.IsElementUpgradeAreFree(upgradedItemId);

            if (!upgradeIsFree)
            {
                if (currentPfMoney < CalculatePrice())
                {
                    NotificationViewManager.ShowInsufficientFundsWindow(0, InsufficientFundsWindowType.Money, null, Localization.Get("shop_screen_not_enough_bills", true));
                    return;
                }
            }
            
            loadingObject.gameObject.SetActive(true);
            OnProgressionStatusChanged?.Invoke(true);
            upgradeNowButton.SetActive(false);

            var upgradeItemGameplayInfo = UnlockableItemsManager.GameplayItems.GetGameplayItemInfo(upgradedItemId);
            var itemData = new SelectedItemData(upgradedItemId, upgradeItemGameplayInfo.itemType);
            // For a free upgrade, running tutorials stop, and the skill or weapon upgrade tutorial
            // is marked finished depending on whether the item class is "abilities".
            if(upgradeIsFree)
            {
                DynamicTutorialsController.Instance.StopAllTutorials();
                
                if(itemData.ItemClass == "abilities")
                {
                    DynamicTutorialsController.Instance.FinishTutorial(DynamicTutorialType.UpgradeSkillTutorial, true);                         
                }
                else
                {
                    DynamicTutorialsController.Instance.FinishTutorial(DynamicTutorialType.UpgradeWeaponTutorial, true);
                }
            }

            // The callback always clears loading and restores the button; only a successful result
            // closes the window and raises OnPanelClosed.
            PlayFabUpgradeCharacteristicsCtrl.FinishUpgradeItemByMoney(itemData.ItemId, itemData.ItemClass
            , (bool res, string message) =>
            {
                loadingObject.SetActive(false);
                upgradeNowButton.SetActive(true);
                OnProgressionStatusChanged?.Invoke(false);
                if (res)
                {
                    Close();
                }
            });
        }

        /// <summary>
        /// This path upgrades newSelectedItemId, not upgradedItemId. When details are short, the
        /// missing amount is shown with a continuation that starts the upgrade with missing parts
        /// bought, and this window closes at once.
        /// </summary>
        public void OnPressUpgradeByScrap()
        {
            var currentPfDetails = PlayFabUserInfoCtrl.GetCurrency("GD");
            var detailsCost = UpgradeItems.GetDetailsUpgradeCost(newSelectedItemId);
            if(currentPfDetails < detailsCost)
            {
                NotificationViewManager.ShowInsufficientFundsWindow(detailsCost - currentPfDetails, InsufficientFundsWindowType.Details, () => {
                    UpgradeCommonPart(true);
                }, Localization.Get("shop_screen_not_enough_bills", true));
                Close();
                return;
            }

            UpgradeCommonPart(false);
        }

        /// <summary>
        /// On success the object is hidden directly rather than through Close, so OnPanelClosed is
        /// not raised and inited keeps its value.
        /// </summary>
        private void UpgradeCommonPart(bool buyMissingParts)
        {
            loadingObject.gameObject.SetActive(true);
            OnProgressionStatusChanged?.Invoke(true);            
            var itemInfo = UnlockableItemsManager.GameplayItems.GetGameplayItemInfo(newSelectedItemId);

            var itemData = new SelectedItemData(newSelectedItemId, itemInfo.itemType);

            PlayFabUpgradeCharacteristicsCtrl.StartUpgradeItem(itemData.ItemId, itemData.ItemClass
            , (bool result, string message) =>
            {
                loadingObject.SetActive(false);
                OnProgressionStatusChanged?.Invoke(false);
                if (result)
                {
                    this.gameObject.SetActive(false);
                    DynamicTutorialsController.Instance.StopAllTutorials();
                }
            }, buyMissingParts);
        }

        /// <summary>
        /// Hides without resetting inited or raising OnPanelClosed.
        /// </summary>
        public void HidePanel()
        {
            gameObject.SetActiveSafe(false);
        }

        /// <summary>
        /// Clearing inited stops Update; OnPanelClosed fires only after the object is hidden.
        /// </summary>
        private void Close()
        {
            inited = false;
            gameObject.SetActive(false);
            OnPanelClosed?.Invoke();
        }

        private void ShowItemIcon(string itemId, GameObject elementTransform)
        {
            // Removes any earlier icon, so repeated SetItemInfo calls leave one preview.
            elementTransform.DestroyAllChilds();

            ButtonCreationSettings settings = new ButtonCreationSettings(ButtonCreationType.PreviewWithQuality, itemId);
            UIFactory.Buttons.CreateButton(settings, elementTransform);
        }

        private void ShowWindowTitleByItemType(GameplayItemInfo gameplayItemInfo)
        {
            // Without item info, the description keeps its previous text.
            if (gameplayItemInfo == null)
                return;

            var translationString = "character_upgrade_buy_prem_upg_item_desc";
            var itemName = gameplayItemInfo.GetItemTitle();
            descriptionText.text = Localization.Get(translationString) + " " + itemName;
        }


        private void Update()
        {
            if (!inited)
                return;

            // Once activation time has passed, the labels are zeroed and the window closes itself.
            if (PlayFabCtrl.ServerTime > activateTime)
            {
                remainingTimeText.text = "0:00:00";
                speedUpText.text = "0";
                Close();
                return;
            }

            var upgradeTimeFromNow = activateTime - PlayFabCtrl.ServerTime;

            // The "hh" format gives only the hours within a day, so whole days come from the
            // prefix.
            remainingTimeText.text = upgradeTimeFromNow.GetDaysFromTimeSpan() + upgradeTimeFromNow.ToString(@"hh\:mm\:ss");

            if (currentCharacteristics != null)
            {
                speedUpText.text = CalculatePrice().ToString();
            }
        }

        /// <summary>
        /// Uses integer arithmetic: remaining seconds times full price, divided by full duration,
        /// plus one, capped at full price. For example, 1800 s left with price 60 and duration 3600
        /// gives 1800*60/3600+1 = 31. It reads currentCharacteristics, so SetItemInfo must have
        /// found upgrade data.
        /// </summary>
        private int CalculatePrice()
        {
            var upgradeTimeFromNow = currentCharacteristics.TimeToActivate - PlayFabCtrl.ServerTime;


            var priceForFullAcceleration = UpgradeItems.GetMoneyUpgradeCost(upgradedItemId);

            var durationFull = UpgradeItems.GetUpgradeDurationForCurrentLevel(upgradedItemId);
            int result = ((int)upgradeTimeFromNow.TotalSeconds) * priceForFullAcceleration / durationFull + 1;

            if (result > priceForFullAcceleration)
            {
                result = priceForFullAcceleration;
            }

            return result;
        }
    }

    /// <summary>
    /// Marked Serializable so Unity can store it in serialized fields; both public fields are
    /// saved.
    /// </summary>
    [Serializable]
    public class UniqueItem
    {
        public UniqueItemType Type;
        public string ItemId;

        public UniqueItem(UniqueItemType type, string itemId)
        {
            Type = type;
            ItemId = itemId;
        }
    }
}
