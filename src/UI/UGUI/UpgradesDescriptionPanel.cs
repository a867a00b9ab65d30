/*
 * Displays the upgrade details of one selected item (icon, title, description, per-level rows or a
 * weapon damage line, timer and costs) and starts upgrades, money speed-ups and ad speed-ups
 * through PlayFabUpgradeCharacteristicsCtrl. SetItemInfo, reached directly or from the
 * recommendation entry points, records the selection and calls ShowInfoByLevel, which loads the
 * item's CharacteristicsValue into currentItemCharacteristic; Update then ticks the countdown and
 * speed-up price from that value every frame. Each button handler sets playfabRequestInProgress
 * and shows the progression object before a backend request, and the matching callback clears the
 * flag and redraws. Backend item-upgraded events trigger a scroll-and-animate coroutine when the
 * panel is visible. A static list of class identifiers whose free speed-up was used is shared by
 * all instances and cleared on logout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Core;
using Core.Helpers;
using Core.Upgrades;
using SolleTia.BackEnd;
using SolleTia.CharacterUpgrades;
using SolleTia.CharacterUpgrades.UI;
using SolleTia.DataProviders;
using Tutorial.DynamicTutorial;
using UI.Buttons;
using UI.UGUI.Recommendations;

namespace UI.UGUI
{
	/// <summary>
	/// Serves both recommendation details types: the ShowPanel overloads open the panel on the
	/// right equipment slots, and the UpdatePanel overloads only refresh its content.
	/// </summary>
	public class UpgradesDescriptionPanel : MonoBehaviour,
		IRecommendationPanel<UpgradeItemSpeedUpRecommendationDetails>,
		IRecommendationPanel<UpgradeItemRecommendationDetails>,
		IUpdatedRecommendationPanel<UpgradeItemSpeedUpRecommendationDetails>,
		IUpdatedRecommendationPanel<UpgradeItemRecommendationDetails>
    {
        /// <summary>
        /// GetClassNameIdentificator appends this to "abilities", giving "abilities_free_skip";
        /// every other item class shares the next constant instead.
        /// </summary>
        private const string FreeSkipPrefix = "_free_skip";
        private const string EtcElementsFreeSkipPrefix = "etc_free_skip";
        /// <summary>
        /// ScrollToItem keeps interpolating while the content is farther than this from its target,
        /// then stops.
        /// </summary>
        private const int SCROLL_POSITION_DELTA = 10;

        /// <summary>
        /// Raised only when Show(false) actually hides the panel, not when hiding is refused.
        /// </summary>
        public event Action OnRecommendationPanelClosed;

        /// <summary>
        /// Invoked first in every upgrade callback, on success and on failure alike.
        /// </summary>
        public Action OnNeedUpdateButtons;

        [SerializeField]
        private AdsButton adsButton;

        [SerializeField]
        private GameObject upgradeItemElementPrefab;
        [SerializeField]
        private GameObject upgradeItemsContainer;
        [SerializeField]
        private ScrollRect upgradeItemsScrollRect;

        [SerializeField] 
        private GameObject iconHolder;
        [SerializeField]
        private Text itemName;
        [SerializeField]
        private Text itemDescription;
        [SerializeField]
        private Text timerText;
        [SerializeField]
        private Image timerImage;
        [SerializeField]
        private Text currencyUpgradeAmount;
        [SerializeField]
        private Text currencyUpgradeNowAmount;

        [SerializeField]
        private GameObject upgradeButton;
        [SerializeField]
        private GameObject upgradeNowPanel;
        [SerializeField]
        private GameObject progressionObject;

        [SerializeField]
        private VerticalLayoutGroup verticalLayoutGroup;

        [SerializeField]
        private Text timeForUpgrade;

        [SerializeField]
        private Text timeBeforeUpgrade;

        [SerializeField]
        private AudioClip itemUpgradedAudio;

        //******* weapon page

        [SerializeField]
        private GameObject commonUpgradesPanel;
        [SerializeField]
        private GameObject weaponsUpgradesPanel;

        [SerializeField]
        private UpgradeStatsLineController weaponsStatsLineController;

        [SerializeField]
        private float scrollSpeedMultiplier = 1f;

        [SerializeField]
        private float commonWindowHeight;
        [SerializeField]
        private float weaponsWindowHeight;
        [SerializeField]
        private RectTransform mainWindowTransform;


        #region audioClips

        [SerializeField]
        private AudioSource audioSource;

        [SerializeField]
        private AudioClip upgradeCounterAudioClip;
        [SerializeField]
        private AudioClip upgradeFinishAudioClip;

        #endregion audioClips

        /// <summary>
        /// Assigned only by ShowInfoByLevel. Update skips work while it is null, but
        /// OnProgressionStatusChanged and CheckIfNeedSelectCurrentUpgradableItem read it without a
        /// check, so they rely on an earlier ShowInfoByLevel call.
        /// </summary>
        private CharacteristicsValue currentItemCharacteristic;

        /// <summary>
        /// Static, so it is shared by every instance and outlives a destroyed panel. It holds the
        /// class identifiers whose free speed-up was used this session; UpgradeNowItemCallback adds
        /// to it and OnLogOut clears it. IsItFreeUpgradeElement treats any listed identifier as not
        /// free before it looks at server data.
        /// </summary>
        private static List<string> notFreeUpgradeElements = new List<string>();

        /// <summary>
        /// selectedItem is the item shown; conflictItem is another item already under upgrade that
        /// blocks it, or SelectedItemData.Empty when there is none.
        /// </summary>
        private SelectedItemData selectedItem;
        private SelectedItemData conflictItem;

        /// <summary>
        /// True while a request started here is pending; Show returns early while it is set, so the
        /// canvas visibility stays unchanged.
        /// </summary>
        private bool playfabRequestInProgress;

        /// <summary>
        /// Recomputed by Update every frame while the countdown runs; UserHasMoney compares the
        /// balance with whatever value the last frame left, and the initial 0 lets any non-negative
        /// balance pass.
        /// </summary>
        private int savedRealMoneyCost;

        /// <summary>
        /// Keyed by row level starting at 2; Awake fills keys 2 to 15 through
        /// CreateDescriptions(14).
        /// </summary>
        private Dictionary<int, UpgradeItemLevelElement> upgradeItemLevelElements = new Dictionary<int, UpgradeItemLevelElement>(16);

        /// <summary>
        /// Both positions belong to the ScrollToItem animation and are not read anywhere else.
        /// </summary>
        private float targetScrollPosition;
        private float currentScrollPosition;

        public bool PlayfabRequestInProgress => playfabRequestInProgress;

        /// <summary>
        /// needUpdate forces ShowInfoByLevel to rebuild the descriptions; updated is set after a
        /// rebuild and cleared by Update each counting-down frame, so during a countdown every
        /// ShowInfoByLevel call rebuilds.
        /// </summary>
        private bool needUpdate;
        private bool updated;

        /// <summary>
        /// Cached in Awake. Several callbacks treat alpha 1 as "the panel is visible", since hiding
        /// only changes alpha and raycasts.
        /// </summary>
        private UnityEngine.CanvasGroup canvasGroup;

        //********* conflict items part

        [SerializeField]
        private GameObject upgradeNowBlock;

        [SerializeField]
        private GameObject freeUpgradeNowBlock;

        [SerializeField]
        private GameObject immediateSpeedUpButton;
        [SerializeField]
        private Text immediateSpeedUpCost;

        private Coroutine playAudioCoroutine;

        [SerializeField]
        private UpgradeWarningConflictWindow conflictWindow;

        /// <summary>
        /// When showing the upgrade-now panel, picks the free block or the paid block from the
        /// selected item's class identifier, so selectedItem must be set before it is called with
        /// true.
        /// </summary>
        private void SetUpgradeNowPanelState(bool state)
        {
            upgradeNowPanel?.gameObject.SetActive(state);

            if (state)
            {
                var elementClassId = GetClassNameIdentificator(selectedItem.ItemClass);
                var isFree = IsItFreeUpgradeElement(elementClassId);

                upgradeNowBlock.SetActive(!isFree);
                freeUpgradeNowBlock.SetActive(isFree);
            }
        }

        /// <summary>
        /// Hiding is refused while the progression object is active, so a pending request cannot be
        /// hidden away. Tutorial steps are updated before the request check, so they change even
        /// when the visibility change is then skipped.
        /// </summary>
        public void Show(bool value)
        {
            if (!value && progressionObject.activeSelf)
            {
                return;
            }

            UpdateTutorialSteps(value);

            if (playfabRequestInProgress)
            {
                return;
            }

            // Only alpha and raycasts change; the GameObject stays active, so Update and the event
            // handlers keep running while the panel is hidden.
            canvasGroup.alpha = value ? 1 : 0;
            canvasGroup.blocksRaycasts = value;

            if (!value)
            {
                OnRecommendationPanelClosed?.Invoke();
            }
        }

        /// <summary>
        /// Abilities use the skill tutorial and every other item type uses the weapon tutorial,
        /// picked from EquipmentAnimator.LastItemType. Hiding finishes that tutorial, stops all
        /// tutorials and raises the step that points at the upgrade entry again. Showing raises the
        /// free speed-up step when the upgrade-now panel is active, otherwise the accept-upgrade
        /// step.
        /// </summary>
        public void UpdateTutorialSteps(bool value)
        {
            if (!value)
            {
                if (EquipmentAnimator.LastItemType == GameplayItemType.Ability)
                {
                    DynamicTutorialsController.Instance.FinishTutorial(DynamicTutorialType.UpgradeSkillTutorial, false);
                    DynamicTutorialsController.Instance.StopAllTutorials();
                    DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(DynamicTutorialType.UpgradeSkillTutorial, DynamicTutorialStepType.PressUpgradeOnAbilities, false);
                }
                else
                {
                    DynamicTutorialsController.Instance.FinishTutorial(DynamicTutorialType.UpgradeWeaponTutorial, false);
                    DynamicTutorialsController.Instance.StopAllTutorials();
                    DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(DynamicTutorialType.UpgradeWeaponTutorial, DynamicTutorialStepType.PressUpgradeOnWeapons, false);
                }
            }
            else
            {

                if (EquipmentAnimator.LastItemType == GameplayItemType.Ability)
                {
                    if (upgradeNowPanel != null && upgradeNowPanel.gameObject.activeSelf)
                    {
                        DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(DynamicTutorialType.UpgradeSkillTutorial, DynamicTutorialStepType.FreeSpeedUpAbilities, false);
                    }
                    else
                    {
                        DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(DynamicTutorialType.UpgradeSkillTutorial, DynamicTutorialStepType.AcceptAbilitiesUpgrade, false);
                    }

                    return;
                }
                else
                {
                    if (upgradeNowPanel != null && upgradeNowPanel.gameObject.activeSelf)
                    {
                        DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(DynamicTutorialType.UpgradeWeaponTutorial, DynamicTutorialStepType.FreeSpeedUpWeapon, false);
                    }
                    else
                    {
                        DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(DynamicTutorialType.UpgradeWeaponTutorial, DynamicTutorialStepType.AcceptWeaponUpgrade, false);

                    }

                }
            }

        }

        /// <summary>
        /// Checks the selection, then the details balance. When the balance is short, the funds
        /// window gets the missing amount and a callback that upgrades with buyMissingParts set to
        /// true.
        /// </summary>
        public void OnUpgradeButton()
        {
            if (!IsValidSelectedItem())
            {
                return;
            }

            if (!UserHasDetails())
            {
                // The shortfall comes from GetUserDetailsMistmatch: a cost of 50 with a balance of
                // 30 shows 20.
                NotificationViewManager.ShowInsufficientFundsWindow(GetUserDetailsMistmatch(), InsufficientFundsWindowType.Details,
                    () => UpgradeCommonPart(true),
                    Localization.Get("shop_screen_not_enough_bills"));
                return;
            }

            UpgradeCommonPart(false);

        }

        /// <summary>
        /// The in-progress flag, the hidden buttons and the visible spinner all last until
        /// UpgradeItemCallback resets them.
        /// </summary>
        private void UpgradeCommonPart(bool buyMissingParts)
        {
            playfabRequestInProgress = true;
            upgradeButton.SetActive(false);
            SetUpgradeNowPanelState(false);
            progressionObject.SetActive(true);
            PlayFabUpgradeCharacteristicsCtrl.StartUpgradeItem(selectedItem.ItemId, selectedItem.ItemClass, UpgradeItemCallback, buyMissingParts);
        }

        /// <summary>
        /// Maps an item class to the key used for the free speed-up: "abilities" gives
        /// "abilities_free_skip"; any other class, null included, gives EtcElementsFreeSkipPrefix.
        /// </summary>
        private static string GetClassNameIdentificator(string elementClass)
        {
            return elementClass == "abilities" ? $"{elementClass}{FreeSkipPrefix}" : EtcElementsFreeSkipPrefix;
        }

        /// <summary>
        /// Takes an item id despite the parameter name: it is passed to GetGameplayItemInfo and
        /// SelectedItemData as the id. Returns false for an unknown id; otherwise it resolves the
        /// class identifier and applies IsItFreeUpgradeElement.
        /// </summary>
        public static bool IsElementUpgradeAreFree(string className)
        {
            var elementInfo = UnlockableItemsManager.GameplayItems.GetGameplayItemInfo(className);
            if (elementInfo == null)
                return false;

            var selectedItemData = new SelectedItemData(className, elementInfo.itemType);
            var classNameIdentificator = GetClassNameIdentificator(selectedItemData.ItemClass);
            var isFreeUpgradeElement = IsItFreeUpgradeElement(classNameIdentificator);
            return isFreeUpgradeElement;
        }

        /// <summary>
        /// The speed-up is free unless the identifier is in the session list or appears as a key in
        /// the JSON object stored under "ConditionsKingdom" in the user's read-only data. When that
        /// entry is missing, the speed-up is free. The JSON is deserialized again on every call.
        /// </summary>
        public static bool IsItFreeUpgradeElement(string classId)
        {
            if(notFreeUpgradeElements.Contains(classId))
            {
                return false;
            }

            var readOnlyData = PlayFabUserInfoCtrl.userReadOnlyData;
            return !readOnlyData.ContainsKey("ConditionsKingdom") ||
                   !PlayFab.Json.JsonWrapper.DeserializeObject<PlayFab.Json.JsonObject>(
                       readOnlyData["ConditionsKingdom"].Value).ContainsKey(classId);
        }

        /// <summary>
        /// The money check is skipped when the speed-up is still free; the paid path compares the
        /// balance with savedRealMoneyCost from the last Update. The reply goes to
        /// UpgradeNowItemCallback, which can consume the free state.
        /// </summary>
        public void OnUpgradeNowButton()
        {
            if (!IsValidSelectedItem())
            {
                return;
            }

            var classNameIdentificator = GetClassNameIdentificator(selectedItem.ItemClass);

            if (!IsItFreeUpgradeElement(classNameIdentificator) && !UserHasMoney())
            {
                NotificationViewManager.ShowInsufficientFundsWindow(0, InsufficientFundsWindowType.Money,
                    null,
                    Localization.Get("shop_screen_not_enough_bills"));
                return;
            }
            

            playfabRequestInProgress = true;
            upgradeButton.SetActive(false);
            SetUpgradeNowPanelState(false);
            progressionObject.SetActive(true);

            PlayFabUpgradeCharacteristicsCtrl.FinishUpgradeItemByMoney(selectedItem.ItemId, selectedItem.ItemClass, UpgradeNowItemCallback);
        }

        /// <summary>
        /// External entry point: replaces selectedItem without redrawing the panel and always
        /// checks money, with no free-speed-up test. The reply goes to UpgradeNowOuterCallback,
        /// which neither redraws nor records the class in the session list.
        /// </summary>
        public void UpgradeNow(string itemId)
        {
            if (string.IsNullOrEmpty(itemId))
            {
                return;
            }

            var gameplayItemInfo = UnlockableItemsManager.GameplayItems.GetGameplayItemInfo(itemId);
          
            if (gameplayItemInfo == null)
            {
                Core.Debug.LogErrorUI("Нет информации об айтеме в UnlockableItemsManager!");
                return;
            }

            selectedItem = new SelectedItemData(itemId, gameplayItemInfo.itemType);

            if (!UserHasMoney())
            {
                NotificationViewManager.ShowInsufficientFundsWindow(0, InsufficientFundsWindowType.Money,
                    null,
                    Localization.Get("shop_screen_not_enough_bills"));
                return;
            }

            playfabRequestInProgress = true;
            upgradeButton.SetActive(false);
            SetUpgradeNowPanelState(false);
            progressionObject.SetActive(true);

            PlayFabUpgradeCharacteristicsCtrl.FinishUpgradeItemByMoney(selectedItem.ItemId, selectedItem.ItemClass, UpgradeNowOuterCallback);
        }

        /// <summary>
        /// On failure the error window is shown, but the method still continues. The button and
        /// upgrade-now states set here are provisional; ShowInfoByLevel recomputes both from the
        /// freshly read characteristic.
        /// </summary>
        private void UpgradeItemCallback(bool result, string message)
        {
            OnNeedUpdateButtons?.Invoke();

            if (!result)
            {
                NotificationViewManager.ShowErrorWindow(message);
            }

            playfabRequestInProgress = false;
            upgradeButton.SetActive(false);
            SetUpgradeNowPanelState(true);

            // The free speed-up tutorial step is raised only if SetUpgradeNowPanelState left the
            // panel active.
            if (upgradeNowPanel != null && upgradeNowPanel.gameObject.activeSelf)
            {
                if (EquipmentAnimator.LastItemType == GameplayItemType.Ability)
                {
                    DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(DynamicTutorialType.UpgradeSkillTutorial, DynamicTutorialStepType.FreeSpeedUpAbilities, false);
                }
                else
                {
                    DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(DynamicTutorialType.UpgradeWeaponTutorial, DynamicTutorialStepType.FreeSpeedUpWeapon, false);
                }
                    
            }

            // Keeps the current scroll position but animates progress; the row highlight is then
            // reapplied for the pending level.
            ShowInfoByLevel(selectedItem.ItemId, needScroll: false, animateUpgradeProgress: true);
            CheckIfNeedSelectCurrentUpgradableItem();

        }

        /// <summary>
        /// While a countdown is pending and the item is below max level, highlights the row three
        /// keys past GetCurrentLevel(). For example, level 4 highlights key 7. Keys outside 2 to 15
        /// are skipped.
        /// </summary>
        private void CheckIfNeedSelectCurrentUpgradableItem()
        {
            if(currentItemCharacteristic.IsUnderUpgradeButNotUpgradedYet && !currentItemCharacteristic.IsMaxLevelItem)
            {
                var nextLevel = currentItemCharacteristic.GetCurrentLevel() + 3;
                if(upgradeItemLevelElements.ContainsKey(nextLevel))
                {
                    upgradeItemLevelElements[nextLevel].SetUpgradableNowDescriptionColor();
                }
            }
        }

        /// <summary>
        /// On success, records the class identifier so the free block is not offered again this
        /// session, and requests fresh read-only data, whose server entry then drives
        /// IsItFreeUpgradeElement.
        /// </summary>
        private void UpgradeNowItemCallback(bool result, string message)
        {
            OnNeedUpdateButtons?.Invoke();

            if (!result)
            {
                NotificationViewManager.ShowErrorWindow(message);
            }
            else
            {
                var classNameIdentificator = GetClassNameIdentificator(selectedItem.ItemClass);
                if (!notFreeUpgradeElements.Contains(classNameIdentificator))
                {
                    notFreeUpgradeElements.Add(classNameIdentificator);
                    PlayFabUserInfoCtrl.UpdateUserInfo(null,
                        updateReadOnlyData: true);
                }

                // For abilities, the skill tutorial is touched only while it is not completed. If
                // it does not override other tutorials it is finished; otherwise it moves to the
                // back-button step. Other items always raise the weapon back-button step.
                if (EquipmentAnimator.LastItemType == GameplayItemType.Ability)
                {
                    var tut = DynamicTutorialsController.Instance.GetTutorialByType(DynamicTutorialType.UpgradeSkillTutorial);

                    if (tut.StateInfo == null || !tut.StateInfo.isCompleted)
                    {
                        if (!tut.IsOverrideAnotherTutorials())
                        {
                            DynamicTutorialsController.Instance.FinishTutorial(DynamicTutorialType.UpgradeSkillTutorial);
                        }
                        else
                        {
                            DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(DynamicTutorialType.UpgradeSkillTutorial, DynamicTutorialStepType.PressBackAbilities, false);
                        }
                    }

                }
                else
                {
                    DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(DynamicTutorialType.UpgradeWeaponTutorial, DynamicTutorialStepType.PressBackOnWeapons, false);
                }
            }

            playfabRequestInProgress = false;
            SetUpgradeNowPanelState(false);

            // After a success the visible panel is not redrawn here; a hidden panel, or any panel
            // after a failed request, is refreshed.
            if (!result || canvasGroup.alpha < 1f)
            {
                ShowInfoByLevel(selectedItem.ItemId, needScroll: false, animateUpgradeProgress: true);
            }
        }

        /// <summary>
        /// Used only by UpgradeNow. It clears the flag and hides the upgrade-now panel but leaves
        /// the progression object and the display as they were.
        /// </summary>
        private void UpgradeNowOuterCallback(bool result, string message)
        {
            OnNeedUpdateButtons?.Invoke();

            if (!result)
            {
                NotificationViewManager.ShowErrorWindow(message);
            }

            playfabRequestInProgress = false;
            SetUpgradeNowPanelState(false);
        }

        /// <summary>
        /// Characteristic levels map to row keys by adding 2, so level 0 is key 2. An unknown item
        /// or a missing row does nothing.
        /// </summary>
        private void PlayFinishAnimation(string itemId)
        {
            var characteristic = PlayFabUpgradeCharacteristicsCtrl.GetUpgradeItem(itemId);
            if (characteristic == null)
            {
                return;
            }
            var level = characteristic.GetCurrentLevel() + 2;
            var levelElement = GetLevelElement(level);
            if (levelElement != null)
            {
                levelElement.PlayFinishUpgradeAnimation();
            }
        }

        /// <summary>
        /// Uses the same level-to-key mapping as PlayFinishAnimation; OnItemUpgraded calls it
        /// before the scroll so the row keeps its locked look until the animation runs.
        /// </summary>
        private void KeepLockedState(string itemId)
        {
            var characteristic = PlayFabUpgradeCharacteristicsCtrl.GetUpgradeItem(itemId);
            if (characteristic == null)
            {
                return;
            }
            var level = characteristic.GetCurrentLevel() + 2;
            var levelElement = GetLevelElement(level);
            levelElement?.KeepLockedState();
        }

        /// <summary>
        /// Returns null for keys outside the rows created in Awake, so callers use null checks
        /// rather than catching missing keys.
        /// </summary>
        private UpgradeItemLevelElement GetLevelElement(int level)
        {
            return upgradeItemLevelElements.ContainsKey(level) ? upgradeItemLevelElements[level] : null;
        }

        /// <summary>
        /// Re-runs SetItemInfo with the current selection and conflict ids, which rebuilds the icon
        /// and rederives the conflict window state; nothing happens when no item is selected.
        /// </summary>
        private void UpdatePanel()
        {
            if (!string.IsNullOrEmpty(selectedItem.ItemId))
            {
                SetItemInfo(selectedItem.ItemId, conflictItem.ItemId);
            }
        }

        /// <summary>
        /// Order matters. The icon holder is emptied before a new preview button is created,
        /// needUpdate forces a full rebuild and a jump to the current level, and
        /// SetConflictItemInfo runs last because it overrides button visibility set by
        /// ShowInfoByLevel. An unknown id logs an error and leaves the previous selection in place.
        /// </summary>
        public void SetItemInfo(string itemId, string conflictItemId = null)
        {
            var gameplayItemInfo = UnlockableItemsManager.GameplayItems.GetGameplayItemInfo(itemId);

            if (gameplayItemInfo == null)
            {
                Core.Debug.LogErrorUI("Нет информации об айтеме в UnlockableItemsManager!");
                return;
            }

            selectedItem = new SelectedItemData(itemId, gameplayItemInfo.itemType);

            adsButton.ConfigureUpgradeSpeedUpAds(itemId);

            iconHolder.DestroyAllChilds();
            UIFactory.Buttons.CreateButton(new ButtonCreationSettings(ButtonCreationType.PreviewWithQuality, itemId), iconHolder);
            
            itemName.text = gameplayItemInfo.GetItemTitle();
            itemDescription.text = UIHelper.GetInventoryItemDescription(gameplayItemInfo.GetItemDescriptionKey(), itemId);

            needUpdate = true;
            ShowInfoByLevel(itemId, needScroll: true, animateUpgradeProgress: false);

            SetConflictItemInfo(conflictItemId);
        }
      
        /// <summary>
        /// Speeds up the selected item through the immediate-upgrade request, after comparing its
        /// cost with the currency balance. The callback runs on success or failure: it hides the
        /// spinners, shows the immediate button again unless the item reached max level, and
        /// refreshes the cost text only on success.
        /// </summary>
        public void OnPressImmediateUpgrade()
        {
            var cost = UpgradeItems.GetMoneyForImmediateUpgradeCost(selectedItem.ItemId);
            var money = PlayFabUserInfoCtrl.GetCurrency("MO");

            if (money < cost)
            {
                NotificationViewManager.ShowInsufficientFundsWindow(0, InsufficientFundsWindowType.Money,
                    null,
                    Localization.Get("shop_screen_not_enough_bills"));

                return;
            }

            progressionObject.SetActive(true);
            conflictWindow.ProgressionState = true;
            immediateSpeedUpButton.SetActiveSafe(false);
            upgradeButton.SetActive(false);

            PlayFabUpgradeCharacteristicsCtrl.StartImmediateUpgradeItem(selectedItem.ItemId, selectedItem.ItemClass,

                (b, s) =>
                {
                    progressionObject.SetActive(false);
                    conflictWindow.ProgressionState = false;
                    var upgradeItem = PlayFabUpgradeCharacteristicsCtrl.GetUpgradeItem(selectedItem.ItemId);

                    immediateSpeedUpButton.SetActiveSafe(!upgradeItem.IsMaxLevelItem);

                    if (b && immediateSpeedUpButton.activeSelf)
                    {
                        var c = UpgradeItems.GetMoneyForImmediateUpgradeCost(selectedItem.ItemId);
                        immediateSpeedUpCost.text = c.ToString();
                    }

                }
                );
        }


        /// <summary>
        /// With no conflict id, or a conflicting item that is no longer under upgrade, clears the
        /// conflict state and hides its window. Otherwise it shows the conflict window, records the
        /// conflict item, shows the immediate speed-up button and hides the upgrade button and
        /// upgrade-now block.
        /// </summary>
        private void SetConflictItemInfo(string conflictItemId)
        {
            if (string.IsNullOrEmpty(conflictItemId))
            {
                immediateSpeedUpButton.SetActiveSafe(false);
                conflictWindow.HidePanel();
                conflictItem = SelectedItemData.Empty;
                return;
            }

            var conflictedCharacteristics = PlayFabUpgradeCharacteristicsCtrl.GetUpgradeItem(conflictItemId);

            if (!conflictedCharacteristics.IsUnderUpgrade)
            {
                immediateSpeedUpButton.SetActiveSafe(false);
                conflictWindow.HidePanel();
                conflictItem = SelectedItemData.Empty;
                return;
            }

            conflictWindow.SetItemInfo(conflictItemId, selectedItem.ItemId);
            conflictWindow.ShowWindow();

            var gameplayItemInfo = SolleTia.BackEnd.UnlockableItemsManager.GameplayItems.GetGameplayItemInfo(conflictItemId);
            // Reads the conflict item's info without a null check, so conflictItemId must be a
            // known gameplay item here.
            conflictItem = new SelectedItemData(conflictItemId, gameplayItemInfo.itemType);

            immediateSpeedUpButton.SetActiveSafe(conflictedCharacteristics.IsUnderUpgrade);
            upgradeButton.SetActiveSafe(!conflictedCharacteristics.IsUnderUpgrade);
            upgradeNowBlock.SetActiveSafe(!conflictedCharacteristics.IsUnderUpgrade);

            if (immediateSpeedUpButton.activeSelf)
            {
                var immediateUpgradeCost = UpgradeItems.GetMoneyForImmediateUpgradeCost(selectedItem.ItemId);
                immediateSpeedUpCost.text = immediateUpgradeCost.ToString();

            }


            if (upgradeButton.activeSelf)
            {
                var upgradeCost = UpgradeItems.GetDetailsUpgradeCost(selectedItem.ItemId);
                currencyUpgradeAmount.text = upgradeCost.ToString();
            }

        }


        /// <summary>
        /// Runs every frame, even while hidden. It returns early without a characteristic or when
        /// TimeToActivate is the default DateTime, and otherwise refreshes the timer labels and,
        /// during a countdown, the speed-up price and row fill.
        /// </summary>
        private void Update()
        {
            if (currentItemCharacteristic == null)
            {
                return;
            }

            if (currentItemCharacteristic.TimeToActivate.Equals(default(DateTime)))
            {
                return;
            }

            timerText.enabled = !currentItemCharacteristic.IsMaxLevelItem;
            timerImage.enabled = timerText.enabled;

            if (timerText.enabled)
            {
                timeBeforeUpgrade.enabled = currentItemCharacteristic.IsUnderUpgradeButNotUpgradedYet;
                timeForUpgrade.enabled = !timeBeforeUpgrade.enabled;
            }

            if (currentItemCharacteristic.IsUnderUpgradeButNotUpgradedYet)
            {
                var t = currentItemCharacteristic.TimeToActivate - PlayFabCtrl.ServerTime;
               
                timerText.text = StringFormatHelper.TimeSpanForGay(t);
                var moneyCost = UpgradeItems.GetMoneyUpgradeCost(selectedItem.ItemId);
                var upgradeLengthSec = UpgradeItems.GetUpgradeDurationForCurrentLevel(selectedItem.ItemId);

                // Integer math prorates the money cost by the remaining time, plus 1. For example,
                // 90 s left, cost 100 and duration 300 gives 90*100/300+1 = 31. TotalSeconds is
                // truncated first.
                savedRealMoneyCost = (int)t.TotalSeconds * moneyCost / upgradeLengthSec + 1;

                // A value of 0 or less occurs only once the server time passes TimeToActivate: -10
                // s gives -1000/300 = -3, plus 1 = -2, while -2 s still gives 0+1 = 1. The panel
                // then switches to the spinner until the upgrade event arrives.
                if (savedRealMoneyCost <= 0)
                {
                    upgradeButton.SetActive(false);
                    SetUpgradeNowPanelState(false);
                    progressionObject.SetActive(true);
                }
                // The shown price never exceeds the full money cost, even though the formula's +1
                // can push savedRealMoneyCost one above it at the very start.
                int showCost = savedRealMoneyCost;
                if (showCost > moneyCost)
                    showCost = moneyCost;
                currencyUpgradeNowAmount.text = showCost.ToString();

                // Fills the current row by elapsed share: with 31 of 100 left the fill is 0.69,
                // and the value is clamped to 0..1.
                var fillValue = Mathf.Clamp01(1f - (float)savedRealMoneyCost / moneyCost);

                SetFillValueToUpgradeLevelElement(fillValue, currentItemCharacteristic.GetCurrentLevel() + 2);

                // The second argument is true while a positive price remains to be paid.
                SelectEquipment.instance.UpdateCurrentUpgradeNowPrice(showCost.ToString(), savedRealMoneyCost >= 1);

                // Clearing this makes the next ShowInfoByLevel rebuild the descriptions during a
                // countdown.
                updated = false;
            }
        }

        /// <summary>
        /// Reads the characteristic fresh and dereferences it without a null check. The upgrade
        /// button shows when the item is idle or already upgraded but not yet applied, and the
        /// upgrade-now panel shows otherwise. At max level the button is hidden and upgrade-now
        /// appears only while a countdown is still pending.
        /// </summary>
        private void ShowInfoByLevel(string itemId, bool needScroll, bool animateUpgradeProgress)
        {
            currentItemCharacteristic = PlayFabUpgradeCharacteristicsCtrl.GetUpgradeItem(itemId);

            timerText.enabled = !currentItemCharacteristic.IsMaxLevelItem;
            timerImage.enabled = timerText.enabled;

            if (timerText.enabled)
            {
                timeBeforeUpgrade.enabled = currentItemCharacteristic.IsUnderUpgradeButNotUpgradedYet;
                timeForUpgrade.enabled = !timeBeforeUpgrade.enabled;

                timerText.text = GetTimerValue(currentItemCharacteristic, itemId);
            }
            else
            {
                timeBeforeUpgrade.enabled = false;
                timeForUpgrade.enabled = false;
            }

            var showUpgradeButton = currentItemCharacteristic.IsNotUnderUpgrade || currentItemCharacteristic.IsUnderUpgradeAndUpgraded;

            upgradeButton.SetActive(showUpgradeButton && !currentItemCharacteristic.IsMaxLevelItem);
            SetUpgradeNowPanelState(!showUpgradeButton);

            // Any pending spinner is cleared on each redraw; the callbacks rely on this to end the
            // progress state.
            progressionObject.SetActive(false);

            if (needUpdate || !updated)
            {
                ShowDescriptions(currentItemCharacteristic, itemId, needScroll, animateUpgradeProgress);
                updated = true;
                needUpdate = false;
            }

            if (currentItemCharacteristic.IsMaxLevelItem)
            {
                upgradeButton.SetActive(false);
                SetUpgradeNowPanelState(currentItemCharacteristic.IsUnderUpgradeButNotUpgradedYet);
            }
            else
            {
                currencyUpgradeAmount.text = UpgradeItems.GetDetailsUpgradeCost(itemId).ToString();
            }
        }

        /// <summary>
        /// The level comes from the field currentItemCharacteristic and the refresh from the
        /// parameter; both callers pass that same field. Ids starting with "Gun-" get the weapon
        /// damage line, and every other item gets per-level rows.
        /// </summary>
        private void ShowDescriptions(CharacteristicsValue currentCharacteristic, string itemId, bool needScroll, bool animate)
        {
            var currentLevel = currentItemCharacteristic.GetCurrentLevel() + 2;

            if (itemId.StartsWith("Gun-"))
            {
                RefreshWeaponDescriptions(itemId, currentCharacteristic, animate);
            }
            else
            {
                RefreshCommonDescriptions(itemId, currentCharacteristic);
            }

            if (needScroll)
            {
                UpdateScrollPosition(currentLevel);
            }
        }

        /// <summary>
        /// Row i is stored under key i+2. Dictionary.Add throws on a repeated key, so this must run
        /// only once, as it does from Awake.
        /// </summary>
        private void CreateDescriptions(int levelsCount)
        {
            for (var i = 0; i < levelsCount; i++)
            {
                var item = UIHelper.AddChild(upgradeItemsContainer, upgradeItemElementPrefab).GetComponent<UpgradeItemLevelElement>();
				upgradeItemLevelElements.Add(i + 2, item);
            }
        }

        /// <summary>
        /// Row i uses description index i and key i+2. It is unlocked when i+1 &lt; level+2 and
        /// marked current when its key equals level+2. For example, GetCurrentLevel() = 1 gives
        /// currentLevel 3: rows 0 and 1 are shown and key 3 is current. The child count must not
        /// exceed the 14 created rows.
        /// </summary>
        private void RefreshCommonDescriptions(string itemId, CharacteristicsValue currentCharacteristic)
        {
            weaponsUpgradesPanel.SetActive(false);
            commonUpgradesPanel.SetActive(true);

            mainWindowTransform.sizeDelta = new Vector2(mainWindowTransform.sizeDelta.x, commonWindowHeight);

            var currentLevel = currentCharacteristic.GetCurrentLevel() + 2;
            var itemsCount = upgradeItemsContainer.transform.childCount;

            if (itemsCount > 0)
            {
                for (var i = 0; i < itemsCount; i++)
                {
                    var description = UIFactory.Buttons.UnlockableItemsContainer.GetDescription(itemId, i);
                    var itemElement = upgradeItemLevelElements[i + 2];
                    var show = i + 1 < currentLevel;

                    itemElement?.ConfigureItem(i + 2, show, description, i + 2 == currentLevel);
                }

                // Key 15 is the last row created in Awake, so its arrow is hidden.
                upgradeItemLevelElements[15]?.HideArrow();
            }

            CheckIfNeedSelectCurrentUpgradableItem();
        }

        /// <summary>
        /// Preview is the next level, clamped to -1..13; damage values are read at -1 for the
        /// minimum, the current level, the preview level and 13 for the maximum. For example, level
        /// 5 previews 6, and at 13 the preview equals the current value.
        /// </summary>
        private void RefreshWeaponDescriptions(string gunId, CharacteristicsValue currentCharacteristic, bool animateLine)
        {
            weaponsUpgradesPanel.SetActive(true);
            commonUpgradesPanel.SetActive(false);

            mainWindowTransform.sizeDelta = new Vector2(mainWindowTransform.sizeDelta.x, weaponsWindowHeight);

            var currentLevelIndex = currentCharacteristic.GetCurrentLevel();
            var currentLevelValue = Mathf.Clamp(currentCharacteristic.GetCurrentLevel() + 1, -1, 13);

            var minWeaponDamage = UpgradesHandler.GetWeaponDamageUpgradeValue(gunId, -1);
            var currentWeaponDamage = UpgradesHandler.GetWeaponDamageUpgradeValue(gunId, currentCharacteristic.GetCurrentLevel());
            var previewWeaponDamage = UpgradesHandler.GetWeaponDamageUpgradeValue(gunId, currentLevelValue);
            var maxWeaponDamage = UpgradesHandler.GetWeaponDamageUpgradeValue(gunId, 13);

            weaponsStatsLineController.SetLine(minWeaponDamage, maxWeaponDamage, currentWeaponDamage, previewWeaponDamage, currentLevelIndex, 13, animateLine);
        }

        /// <summary>
        /// Reacts only to animated changes. A start restarts the looping counter sound; a stop
        /// cancels it, cuts the source and plays the finish clip once at the effects volume.
        /// </summary>
        private void AnimationStateChanged(UpgradeStatsLineController controller, bool state, bool withAnimation)
        {
            if(!withAnimation)
            {
                return;
            }

            if (state == true)
            {
                if (playAudioCoroutine != null)
                {
                    StopCoroutine(playAudioCoroutine);
                }

                playAudioCoroutine = StartCoroutine(PlayAudio());
            }
            else
            {
                if (playAudioCoroutine != null)
                {
                    StopCoroutine(playAudioCoroutine);
                }

                playAudioCoroutine = null;

                audioSource.Stop();
                audioSource.PlayOneShot(upgradeFinishAudioClip, VolumeCtrl.fxVolume);
            }
        }

        /// <summary>
        /// Loops while the audio source is enabled, playing the counter clip again whenever nothing
        /// is playing; it waits for the next frame only while a clip is playing.
        /// </summary>
        private IEnumerator PlayAudio()
        {
            while (audioSource.enabled)
            {
                if (audioSource.isPlaying)
                {
                    yield return null;
                    continue;
                }

                audioSource.PlayOneShot(upgradeCounterAudioClip, VolumeCtrl.fxVolume);
            }
        }

        /// <summary>
        /// Jumps without animation; ScrollToItem is the animated alternative.
        /// </summary>
        private void UpdateScrollPosition(int currentLevel)
        {
            var position = GetScrollPositionByLevel(currentLevel);
            upgradeItemsScrollRect.content.anchoredPosition = new Vector2(upgradeItemsScrollRect.content.anchoredPosition.x, position);
        }

        /// <summary>
        /// Disables the scroll rect so the user cannot drag against the animation. Each frame it
        /// interpolates toward the target with a factor that grows 10% per frame: 1.0, 1.1, 1.21
        /// and so on times deltaTime. After arriving it plays the finish animation (not for
        /// weapons), plays the sound and redraws with animation. An unknown item just redraws.
        /// </summary>
        private IEnumerator ScrollToItem(string itemId)
        {
            var characteristic = PlayFabUpgradeCharacteristicsCtrl.GetUpgradeItem(itemId);
            if (characteristic == null)
            {
                ShowInfoByLevel(itemId, needScroll: false, animateUpgradeProgress: false);
                yield break;
            }

            upgradeItemsScrollRect.enabled = false;

            var level = characteristic.GetCurrentLevel() + 2;
            targetScrollPosition = GetScrollPositionByLevel(level);
            currentScrollPosition = upgradeItemsScrollRect.content.anchoredPosition.y;

            var scrollSpeed = scrollSpeedMultiplier;

            while (System.Math.Abs(currentScrollPosition - targetScrollPosition) > SCROLL_POSITION_DELTA)
            {
                currentScrollPosition = UnityEngine.Mathf.Lerp(currentScrollPosition, targetScrollPosition, Time.deltaTime * scrollSpeed);
                upgradeItemsScrollRect.content.anchoredPosition = new Vector2(upgradeItemsScrollRect.content.anchoredPosition.x, currentScrollPosition);
                scrollSpeed *= 1.1f;
                yield return null;
            }

            currentScrollPosition = targetScrollPosition;
            upgradeItemsScrollRect.enabled = true;

            var gameplayItemInfo = UnlockableItemsManager.GameplayItemInfoWithId(itemId);
            if (gameplayItemInfo != null && !gameplayItemInfo.itemType.IsWeapon())
            {
                PlayFinishAnimation(itemId);
            }

            TryPlayUpgradeItemAudio(itemId);

            ShowInfoByLevel(itemId, false, true);
            ShowDescriptions(currentItemCharacteristic, itemId, needScroll: false, animate: true);
        }

        /// <summary>
        /// Levels 2 and below map to 0. Higher levels map to top padding plus 135 per level above
        /// 2, clamped to 0..1885. For example, padding 20 and level 5 give 20+405 = 425, and level
        /// 15 gives 1775.
        /// </summary>
        private float GetScrollPositionByLevel(int currentLevel)
        {
			return Mathf.Clamp((currentLevel <= 2) ? 0 : (verticalLayoutGroup.padding.top + (currentLevel - 2) * 135), 0, 1885);
        }

        private void SetFillValueToUpgradeLevelElement(float fillValue, int level)
        {
            var levelElement = GetLevelElement(level);
            levelElement?.SetFillAmount(fillValue);
        }

        /// <summary>
        /// Both the id and the class are needed because requests send both and the class picks the
        /// free speed-up identifier.
        /// </summary>
        private bool IsValidSelectedItem()
        {
            return !(string.IsNullOrEmpty(selectedItem.ItemId) || string.IsNullOrEmpty(selectedItem.ItemClass));
        }

        private bool UserHasMoney()
        {
            return PlayFabUserInfoCtrl.GetCurrency("MO") >= savedRealMoneyCost;
        }

        private bool UserHasDetails()
        {
            var details = PlayFabUserInfoCtrl.GetCurrency("GD");
            var cost = UpgradeItems.GetDetailsUpgradeCost(selectedItem.ItemId);

            return details >= cost;
        }

        /// <summary>
        /// Positive when the user is short: cost minus the details balance.
        /// </summary>
        private int GetUserDetailsMistmatch()
        {
            return UpgradeItems.GetDetailsUpgradeCost(selectedItem.ItemId) - PlayFabUserInfoCtrl.GetCurrency("GD");
        }

        /// <summary>
        /// Creates the 14 level rows once, subscribes to backend, ads, logout, conflict window and
        /// stats line events, and configures the ads button directly in case the ads-settings event
        /// has already fired. Each subscription made here is removed in OnDestroy.
        /// </summary>
        private void Awake()
        {
            canvasGroup = GetComponent<UnityEngine.CanvasGroup>();
            progressionObject.SetActive(false);
            CreateDescriptions(14);

            AdsCtrl.OnAdsSettingsGeted += OnAdsSettingsGeted;

            PlayFabUpgradeCharacteristicsCtrl.OnItemUpgraded += OnItemUpgraded;
            PlayFabLoginCtrl.onLogOut += OnLogOut;

            conflictWindow.OnPanelClosed += OnConflictPanelClosed;
            conflictWindow.OnProgressionStatusChanged += OnProgressionStatusChanged;
            weaponsStatsLineController.AnimationStateChanged += AnimationStateChanged;

            OnAdsSettingsGeted();
        }

        private void OnAdsSettingsGeted()
        {
            adsButton.InitializeAdsButton(AdsCtrl.AdsType.UpgradeSpeedUpAds, ShowAdsCallback, OnClickAdsButton);
        }

        /// <summary>
        /// The conflict window reports its own request progress. While it is busy, the action
        /// buttons are hidden; when it finishes, UpdatePanel rebuilds the state. Nothing changes at
        /// max level.
        /// </summary>
        private void OnProgressionStatusChanged(bool state)
        {
            if (currentItemCharacteristic.IsMaxLevelItem)
            {
                return;
            }

            progressionObject.SetActiveSafe(state);

            if (state)
            {
                immediateSpeedUpButton.SetActiveSafe(false);
                upgradeButton.SetActiveSafe(false);
                upgradeNowBlock.SetActiveSafe(false);
            }
            else
            {
                UpdatePanel();
            }
        }

        /// <summary>
        /// Clearing the conflict first makes UpdatePanel pass a null conflict id, so
        /// SetConflictItemInfo hides the immediate speed-up button and the window.
        /// </summary>
        private void OnConflictPanelClosed()
        {
            conflictItem = SelectedItemData.Empty;
            UpdatePanel();
        }

        /// <summary>
        /// Free speed-up usage is per session and per user, so the static list must not carry over
        /// to the next login.
        /// </summary>
        private void OnLogOut()
        {
            notFreeUpgradeElements.Clear();
        }

        /// <summary>
        /// A failed ad restores the buttons. A watched ad refreshes read-only user data first, then
        /// redraws and clears the request flag, animating only if the panel is visible.
        /// </summary>
        private void ShowAdsCallback(bool result)
        {
            if (!result)
            {
                EnableAdsUI(true);

                return;
            }

            Action<bool> callback = (res) =>
            {
                var isShown = canvasGroup.alpha >= 1f;
                ShowInfoByLevel(selectedItem.ItemId, needScroll: false, animateUpgradeProgress: isShown);
                playfabRequestInProgress = false;
            };

            PlayFabUserInfoCtrl.UpdateUserInfo(callback,
                updateReadOnlyData: true);
        }

        private void OnClickAdsButton()
        {
            EnableAdsUI(false);
        }

        /// <summary>
        /// false locks the panel (flag set, spinner shown, upgrade-now panel hidden) while the ad
        /// runs; true reverses that, which needs a selected item for the free check.
        /// </summary>
        private void EnableAdsUI(bool value)
        {
            playfabRequestInProgress = !value;
            progressionObject.SetActiveSafe(!value);
            SetUpgradeNowPanelState(value);
        }

        /// <summary>
        /// When the visible panel shows the upgraded item, the row is held locked and every
        /// coroutine here (scroll or audio loop) is cancelled before a fresh scroll animation
        /// starts. Otherwise the selected item is redrawn quietly and the upgrade sound is tried.
        /// </summary>
        private void OnItemUpgraded(string itemId)
        {
            //Case when player try to upgrade now another item because another item already in upgrade (items conflict)
            var showPanel = canvasGroup.alpha >= 1f && selectedItem.ItemId == itemId;

            if(showPanel)
            {
                KeepLockedState(itemId);
                StopAllCoroutines();
                StartCoroutine(ScrollToItem(itemId == conflictItem.ItemId ? selectedItem.ItemId : itemId));
            }

            if(!showPanel)
            {
                if (!string.IsNullOrEmpty(selectedItem.ItemId))
                {
                    ShowInfoByLevel(selectedItem.ItemId, false, false);
                }
                TryPlayUpgradeItemAudio(itemId);
            }
        }

        /// <summary>
        /// Removes each handler added in Awake so the static and external events do not reference a
        /// destroyed panel.
        /// </summary>
        private void OnDestroy()
        {
            PlayFabUpgradeCharacteristicsCtrl.OnItemUpgraded -= OnItemUpgraded;
            PlayFabLoginCtrl.onLogOut -= OnLogOut;
            conflictWindow.OnPanelClosed -= OnConflictPanelClosed;
            conflictWindow.OnProgressionStatusChanged -= OnProgressionStatusChanged;
            AdsCtrl.OnAdsSettingsGeted -= OnAdsSettingsGeted;
            weaponsStatsLineController.AnimationStateChanged -= AnimationStateChanged;
            upgradeItemLevelElements.Clear();
        }

        /// <summary>
        /// Ids with the "Gun-" prefix stay silent; the stats line animation plays their sounds
        /// instead.
        /// </summary>
        private void TryPlayUpgradeItemAudio(string itemId)
        {
            if(itemId.StartsWith("Gun-"))
            {
                return;
            }

            UIHelper.PlayAudioClip(itemUpgradedAudio);
        }

        /// <summary>
        /// In either state this returns the current level's full upgrade duration formatted by
        /// StringFormatHelper.TimeSpanForGay; the live remaining time is written by Update.
        /// </summary>
        private string GetTimerValue(CharacteristicsValue characteristic, string itemId)
        {
            var ts = TimeSpan.FromSeconds(UpgradeItems.GetUpgradeDurationForCurrentLevel(itemId));
            
            return characteristic.IsUnderUpgradeButNotUpgradedYet 
                ? StringFormatHelper.TimeSpanForGay(ts)
                : StringFormatHelper.TimeSpanForGay(TimeSpan.FromSeconds(UpgradeItems.GetUpgradeDurationForCurrentLevel(itemId)));
        }

        public void ShowPanel(UpgradeItemSpeedUpRecommendationDetails details)
        {
            ShowRecommendation(details.GameplayItemType, true, details.TargetItemId);
        }

        public void UpdatePanel(UpgradeItemSpeedUpRecommendationDetails details)
        {
            ShowRecommendation(details.GameplayItemType, false, details.TargetItemId);
        }

        public void ShowPanel(UpgradeItemRecommendationDetails details)
        {
            ShowRecommendation(details.GameplayItemType, true, details.TargetItemId, details.NewCharacterId);
        }

        public void UpdatePanel(UpgradeItemRecommendationDetails details)
        {
            ShowRecommendation(details.GameplayItemType, false, details.TargetItemId, details.NewCharacterId);
        }

        /// <summary>
        /// When opening, a given character is force-selected first, the match panel switches to
        /// ability or common slots by item type, and the panel is shown. SetItemInfo runs in both
        /// modes without a conflict id, so any conflict window is hidden.
        /// </summary>
        private void ShowRecommendation(GameplayItemType itemType, bool show, string itemId, string newCharacterId=null)
        {
            var panel = WindowManager.GetWindow<MatchGamePanel>();

            if (show && newCharacterId != null)
            {
                CharactersPanel.ForceSelectCharacter(newCharacterId);
            }

            if (show)
            {
                if (itemType == GameplayItemType.Ability)
                {
                    panel.OnEquipmentToAbilitySlots();
                }
                else
                {
                    panel.OnEquipmentToCommonSlots();
                }

                Show(true);
            }

            SetItemInfo(itemId);

        }

    }
}
