/*
 * A Unity panel where the player spends per-character chips to raise or lower upgradeable
 * characteristics. SetWindowActive shows the panel and UpdateWindow re-reads the character's
 * upgrade row from PlayFabUpgradeCharacteristicsCtrl, then fills the chip counters and the
 * characteristic elements. Increase, decrease and chip purchases each go through the shared
 * UpgradesRequestHelper, and its completion callbacks call UpdateWindow again. Several fields
 * carry state from one user step to the next: the target characteristic, the chip shortfall and
 * the characteristic waiting for decrease confirmation. Awake must run before any fade because the
 * fades drive the cached CanvasGroup, and SetWindowActive initializes the request helper with the
 * error block.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.UI.CharacterUpgrade;
using Assets.Scripts.UI.UGUI;
using Core.Upgrades;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using UI.UGUI;
using UI.UGUI.Recommendations;
using UnityEngine;
using UnityEngine.UI;

namespace SolleTia.CharacterUpgrades.UI
{
    /// <summary>
    /// Both recommendation interfaces route through ShowRecommendation, so either kind of
    /// recommendation opens this panel for the recommended character.
    /// </summary>
    public class CharacterUpgradeBlock
        : MonoBehaviour
        , IRecommendationPanel<UpgradeHeroSpeedUpRecommendationDetails>
        , IRecommendationPanel<UpgradeHeroRecommendationDetails>
    {
        [SerializeField]
        protected List<GameObject> tutorialMessages;

        [SerializeField, UsedImplicitly, Header("UI elements")] private Text freeCharacterChipsCountText;
        [SerializeField, UsedImplicitly] private Text insertedCharacterChipsCountText;
        [SerializeField] private Text chipsCostText;
        [SerializeField] private GameObject loadingObject;
        [SerializeField] private UpgradeInfoBlock upgradeInfoBlock;
        [SerializeField] private RankGetter rankGetter;
        [SerializeField] private BuyChipPackButtonWithCount[] buyChipsButtons;

        [SerializeField, Header("Characteristics element")] private UpgradeCharacteristicsElement[] upgradeCharacteristicsElements;

        /// <summary>
        /// Cached in Awake. The alpha is set directly by ForceClose and the button handlers, and
        /// animated by DelayedActivate.
        /// </summary>
        private CanvasGroup canvasGroup;
        /// <summary>
        /// Sets the fade rate: a fade lasts about 1 / closeDelaySpeed seconds, so 2 gives half a
        /// second. The value must be positive, or the fade coroutine never reaches its end.
        /// </summary>
        [SerializeField] private float closeDelaySpeed = 1f;

        [SerializeField] private GameObject buyPremiumBlock;
        [SerializeField] private Text buyPremiumText;
        [SerializeField] private GameObject playFabErrorBlock;
        [SerializeField] private Text playFabErrorText;

        [SerializeField] private AudioSource audioSource;
        [SerializeField] private AudioClip upgradeCounterAudioClip;
        [SerializeField] private AudioClip upgradeFinishAudioClip;

        [SerializeField] private GameObject decreaseWarningObject;
        [SerializeField] private GameObject buyBillsWindow;
        [SerializeField] private GameObject buyChipsWindow;
        [SerializeField] private GameObject notEnoughtChipsWarningWindow;
        [SerializeField] private ConflictWindowInCharacterUpgradeBlock upgradeConflictWindow;

        [SerializeField]
        private SpeedUpHeroUpgradeWindow speedUpHeroUpgradeWindow;

        public static event Action<CharacteristicType> OnCharacteristicsChanged;

        public event Action OnRecommendationPanelClosed;

        /// <summary>
        /// A single instance is used for every request this panel sends. SetWindowActive
        /// re-initializes it each time the panel opens.
        /// </summary>
        private readonly UpgradesRequestHelper requestHelper = new UpgradesRequestHelper();
        /// <summary>
        /// Set by DecreaseCharacteristic and read by ForceDecreaseCharacteristics once the player
        /// confirms the warning.
        /// </summary>
        private string decreasingCharacteristicsName;

        /// <summary>
        /// Invoked at the end of every UpdateWindow, after the counters and elements are refreshed.
        /// </summary>
        public Action OnUpdateWindow;

        /// <summary>
        /// Player level below which the workshop button only shows workshopWindow instead of
        /// leaving this panel.
        /// </summary>
        [SerializeField]
        private int fromWorkshopLevel = 5;

        /// <summary>
        /// The chip shortfall calculated by UpdateBuyChipsWindow. BuyAdditionalChips uses it both
        /// for the price check and for the purchase.
        /// </summary>
        private int countChipsToBuy;
        /// <summary>
        /// The characteristic targeted by the latest increase or buy. It decides which element
        /// animates after a refresh and which cost the buy window shows.
        /// </summary>
        private string lastCharacteristicsName;

        [SerializeField]
        private SimpleWindow workshopWindow;

        public UpgradeInfoBlock UpgradeInfoBlock => upgradeInfoBlock;

        /// <summary>
        /// Assigned only in SetWindowActive, before the PlayFabEquipmentCtrl fallback, so it can
        /// remain empty even when the local name falls back.
        /// </summary>
        private string CurrentCharacterName { get; set; }
        public CharacterUpgradeCharacteristics CurrentUpgradeCharacteristic { get; private set; }

        public UpgradesRequestHelper RequestHelper => requestHelper;

        /// <summary>
        /// Opens the panel for a character, or for the selected one when the name is empty. Passing
        /// force shows it at full alpha at once; otherwise it fades in.
        /// </summary>
        public void SetWindowActive(bool force = false, string characterName = "")
        {
            WindowManager.FakePushPanel(PanelType.UpgradesPanel);
            
            // The object must be active before StartCoroutine below, because Unity cannot start
            // coroutines on an inactive object.
            gameObject.SetActive(true);
            decreaseWarningObject.SetActive(false);
            buyBillsWindow.SetActive(false);
            buyChipsWindow.SetActive(false);
            upgradeConflictWindow.Deactivate();

            // The first fallback is stored in CurrentCharacterName and is therefore used by every
            // later request.
            if (string.IsNullOrEmpty(characterName))
            {
                characterName = EquipmentManager.SelectedCharacterId;
            }

            CurrentCharacterName = characterName;

            // This second fallback only affects the unlock-state lookup below. It is not stored.
            if (string.IsNullOrEmpty(characterName))
            {
                characterName = PlayFabEquipmentCtrl.SelectedCharacter;
            }
            rankGetter.CreatedObject.Show(false);
            
            UpdateWindow();
            var state = CharactersPanel.GetCharacterUnlockState(characterName);
            // Only LockedByLevel changes the text; every other state leaves buyPremiumText as it
            // was. For example, if NextCharacterUnlockLevel returns 9, the text shows 10.
            switch (state)
            {
                case CharacterState.Unlocked:
                    break;

                case CharacterState.LockedByLevel:
                    buyPremiumText.text = string.Format(Localization.Get("characters_menu_choose_hero_at_level"),
                        PlayFabCharacterCtrl.NextCharacterUnlockLevel() + 1);
                    break;
            }

            if (force)
            {
                canvasGroup.alpha = 1f;
                gameObject.SetActive(true);
            }
            else
            {
                StartCoroutine(DelayedActivate(true));
            }

            playFabErrorBlock.gameObject.SetActive(false);
            // The error block is hidden first, then handed to the helper so that request failures
            // can show it again.
            requestHelper.Initialize(playFabErrorBlock, playFabErrorText);

            SetTutorialEvent("CharacterUpgrade", true);
        }
        
        /// <summary>
        /// The event is recorded only from player level 2 upward; below that the call does nothing.
        /// </summary>
        private void SetTutorialEvent(string eventName, bool eventValue)
        {
            if (PlayFabUserInfoCtrl.currentLevel >= 2)
            {
                TutorialEventsCtrl.SetEvent(eventName, eventValue);
            }
        }

        /// <summary>
        /// Fades out, and the object is deactivated at the end of the fade, which runs OnDisable.
        /// Listeners learn about the close before the fade starts.
        /// </summary>
        public void CloseWindow()
        {
            WindowManager.FakePopPanel(PanelType.UpgradesPanel);

            OnRecommendationPanelClosed?.Invoke();
            StartCoroutine(DelayedActivate(false));
        }

        /// <summary>
        /// Same as CloseWindow but without a fade: alpha goes to 0 and the object is deactivated
        /// immediately.
        /// </summary>
        public void ForceClose()
        {
            WindowManager.FakePopPanel(PanelType.UpgradesPanel);

            OnRecommendationPanelClosed?.Invoke();
            canvasGroup.alpha = 0;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Hides this panel at once, trims the panel stack, then opens the clothes shop and goes
        /// straight to its wardrobe through the push callback.
        /// </summary>
        public void OnCustomizeButtonClick()
        {
            canvasGroup.alpha = 0;
            
            WindowManager.FakePopPanel(PanelType.UpgradesPanel);
            gameObject.SetActive(false);

            Core.Metrica.Metrica.ReportEventShopEnter("CharacterCustomize");
            WindowManager.PopRedundantPanels(3);
            WindowManager.PushPanel(PanelType.ShopClothesPanel, false,
                (newPanel) => newPanel.GetComponent<ShopClothesPanel>().OnClickWardrobe());
        }

        public void OnWorkshopButtonClick()
        {
            // Below the level threshold the panel stays open and only the info window appears.
            if (PlayFabUserInfoCtrl.currentLevel < fromWorkshopLevel)
            {
                workshopWindow.Show();
                return;
            }

            canvasGroup.alpha = 0;
            WindowManager.FakePopPanel(PanelType.UpgradesPanel);
            gameObject.SetActive(false);
            WindowManager.PopRedundantPanels(3);
            WindowManager.GetWindow<WorkshopPanel>().ShowMainPanel(WorkshopShowOption.Chips);
        }

        /// <summary>
        /// Moves alpha from begin to end as t grows by deltaTime * closeDelaySpeed each frame. With
        /// speed 1 at 60 fps, that is about 60 frames. The loop exits before t reaches 1, so the
        /// final alpha is set explicitly.
        /// </summary>
        private IEnumerator DelayedActivate(bool activate)
        {
            var t = 0f;
            var begin = activate ? 0 : 1;
            var end = activate ? 1 : 0;
            while (t < 1f)
            {
                canvasGroup.alpha = Mathf.Clamp01(Mathf.Lerp(begin, end, t));

                t += Time.deltaTime * closeDelaySpeed;
                yield return null;
            }

            canvasGroup.alpha = end;
            // For a fade-out this deactivates the object, which also triggers OnDisable.
            gameObject.SetActive(activate);
        }

        [UsedImplicitly]
        private void Awake()
        {
            canvasGroup = GetComponent<CanvasGroup>();
        }

        [UsedImplicitly]
        private void OnEnable()
        {
            UIPanelsHandler.RegisterPanel(HandledPanel.Upgrades, true);
            CharactersPanel.OnCharacterChanged += CharactersPanelOnCharacterChanged;
            MatchGamePanel.NotUpgradesObjectsEnabled = false;
        }

        private void CharactersPanelOnCharacterChanged(string characterId, CharacterState characterState)
        {
            SetWindowActive(true, characterId);
        }

        [UsedImplicitly]
        private void OnDisable()
        {
            // Mirrors OnEnable. It also records the tutorial finish event, subject to the same
            // level check.
            UIPanelsHandler.RegisterPanel(HandledPanel.Upgrades, false);
            CharactersPanel.OnCharacterChanged -= CharactersPanelOnCharacterChanged;
            SetTutorialEvent("CharacterUpgradeFinished", true);
            MatchGamePanel.NotUpgradesObjectsEnabled = true;
        }

        /// <summary>
        /// Shows the current row's free and inserted chip counts. CurrentUpgradeCharacteristic must
        /// already be loaded, which UpdateWindow does.
        /// </summary>
        private void SetUIInfoBlock()
        {
            freeCharacterChipsCountText.text = CurrentUpgradeCharacteristic.GetFreeChipsCount().ToString();
            insertedCharacterChipsCountText.text = CurrentUpgradeCharacteristic.GetSettedChipsCount().ToString();
        }

        /// <summary>
        /// Counts refreshes made while the upgrade tutorial is running and resets to 0 otherwise.
        /// The first refresh during the tutorial gives 1, so SetElement gets false; from the second
        /// refresh on it gets true.
        /// </summary>
        private int tutorialUpgradesCounter;
        private void SetUpgradesElements(string animatedCharacteristicId)
        {
            if (TutorialManager.IsTutorialInProgress(TutorialType.TutorialCharacterUpgrade))
            {
                ++tutorialUpgradesCounter;
            }
            else
            {
                tutorialUpgradesCounter = 0;
            }

            // Rows are matched to UI elements by name. A characteristic with no matching element
            // is skipped, and an element with no row keeps its old values.
            foreach (var characteristic in CurrentUpgradeCharacteristic.characteristics)
            {
                var upgradeCharacteristicsElement =
                    upgradeCharacteristicsElements.FirstOrDefault(e => e.CharacteristicName.Equals(characteristic.Key));
                if (upgradeCharacteristicsElement != null)
                {
                    var animate = animatedCharacteristicId == upgradeCharacteristicsElement.CharacteristicName;
                    // Only the animated element gets the audio handler. The handler unsubscribes
                    // itself when the animation ends or runs without animation, so it is not added
                    // twice.
                    if (animate)
                    {
                        upgradeCharacteristicsElement.UpgradeStatsLineController.AnimationStateChanged +=
                            AnimationStateChanged;
                    }

                    upgradeCharacteristicsElement.SetElement(characteristic.Value,
                        CurrentUpgradeCharacteristic.CharacterName, animate, tutorialUpgradesCounter > 1);
                }
            }

            // Runs over all elements, including those not matched above, so each one refreshes its
            // decrease button.
            foreach (var upgradeCharacteristicsElement in upgradeCharacteristicsElements)
            {
                upgradeCharacteristicsElement.SetDecreaseButtonState();
            }
        }

        private Coroutine playAudioCoroutine = null;

        /// <summary>
        /// Drives the sound for the animated element. When the animation starts, the counter sound
        /// loops, replacing any earlier loop. When it ends, the loop stops and the finish clip
        /// plays once.
        /// </summary>
        private void AnimationStateChanged(UpgradeStatsLineController controller, bool state, bool withAnimation)
        {
            if (!withAnimation)
            {
                controller.AnimationStateChanged -= AnimationStateChanged;
                return;
            }

            if (state)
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

                controller.AnimationStateChanged -= AnimationStateChanged;
                audioSource.PlayOneShot(upgradeFinishAudioClip, VolumeCtrl.fxVolume);
            }
        }

        /// <summary>
        /// Each frame, if the source is idle, the counter clip is played again, so it repeats back
        /// to back. The coroutine ends only when the source is disabled or StopCoroutine is called.
        /// </summary>
        private IEnumerator PlayAudio()
        {
            while (audioSource.enabled)
            {
                if (audioSource.isPlaying)
                {
                    yield return null;
                }
                else
                {
                    audioSource.PlayOneShot(upgradeCounterAudioClip, VolumeCtrl.fxVolume);
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Completion callback for learning. It animates the characteristic that was just targeted.
        /// </summary>
        private void RefreshWindowWithAnimations()
        {
            UpdateWindow(lastCharacteristicsName);
        }
        
        private void RefreshWindowWithoutAnimations()
        {
            UpdateWindow();
        }
        
        /// <summary>
        /// Fetches the row for CurrentCharacterName again, hides the loading block and rebuilds the
        /// UI. The name passed selects the element to animate; null animates none.
        /// </summary>
        public void UpdateWindow(string currentProcessedCharacteristicName = null)
        {
            CurrentUpgradeCharacteristic =
                PlayFabUpgradeCharacteristicsCtrl.Instance.GetCharacterUpgradeCharacteristics(CurrentCharacterName);
            loadingObject.SetActive(false);
            SetUIInfoBlock();
            SetUpgradesElements(currentProcessedCharacteristicName);
            OnUpdateWindow?.Invoke();
        }
        
        /// <summary>
        /// Has two paths. If the characteristic has no running upgrade (or its timer has passed), a
        /// new upgrade is attempted, after a conflict check and a chip check. If an upgrade is
        /// still running, the speed-up window opens.
        /// </summary>
        public void IncreaseCharacteristic(string characteristicName, string characterName)
        {
            lastCharacteristicsName = characteristicName;
            var upgradesRow = string.IsNullOrEmpty(characterName)
                ? CurrentUpgradeCharacteristic
                : PlayFabUpgradeCharacteristicsCtrl.Instance.GetCharacterUpgradeCharacteristics(characterName);
            var characteristicsValue = upgradesRow.characteristics[characteristicName];
            // An upgrade counts as finished once TimeToActivate is before the server time, even
            // when IsUnderUpgrade is still set.
            if (!characteristicsValue.IsUnderUpgrade || characteristicsValue.TimeToActivate < PlayFabCtrl.ServerTime)
            {
                // Only the row of CurrentCharacterName is checked. The first characteristic found
                // with a running upgrade opens the conflict window and stops the new upgrade.
                foreach (var upgradeCharacteristic in PlayFabUpgradeCharacteristicsCtrl.Instance.CharactersUpgrades
                    .Values)
                {
                    if (upgradeCharacteristic.CharacterName == CurrentCharacterName)
                    {
                        foreach (var upgradeValue in upgradeCharacteristic.characteristics)
                        {
                            if (upgradeValue.Value.IsUnderUpgrade &&
                                upgradeValue.Value.TimeToActivate >= PlayFabCtrl.ServerTime)
                            {
                                upgradeConflictWindow.Activate(upgradeValue.Key, upgradeValue.Value,
                                    characteristicName, characteristicsValue, upgradesRow.CharacterName,
                                    upgradeCharacteristic.CharacterName);
                                return;
                            }
                        }
                    }
                }

                // The cost is looked up for the next level: at level 2 the cost at index 3 is
                // used, and at level -1 the cost at index 0.
                var characteristicCost =
                    ChipsUpgradeSystem.ChipsCharacteristicsCosts[characteristicsValue.GetCurrentLevel() + 1];
                // When free chips fall short, the buy window opens instead of sending a request.
                if (upgradesRow.GetFreeChipsCount() < characteristicCost)
                {
                    UpdateBuyChipsWindow(characteristicName, characterName);
                    return;
                }

                EnableLoadingBlock();

                requestHelper.BeginLearnCharacteristics(characteristicName, CurrentCharacterName,
                    RefreshWindowWithAnimations);
            }
            else
            {
                // At level -1 nothing opens, even while an upgrade is running.
                if (characteristicsValue.GetCurrentLevel() == -1)
                {
                    return;
                }
                
                var charName = !string.IsNullOrEmpty(characterName) ? characterName : CurrentCharacterName;

                speedUpHeroUpgradeWindow.Activate(characteristicName, characteristicsValue, charName);
            }
        }

        /// <summary>
        /// Calculates the shortfall and the price, then sets up the buy buttons. For example, cost
        /// 5 with 2 free chips gives countChipsToBuy 3 and a price of ChipCost * 3.
        /// </summary>
        private void UpdateBuyChipsWindow(string characteristicName, string characterName)
        {
            var upgradesRow =
                string.IsNullOrEmpty(characterName)
                    ? CurrentUpgradeCharacteristic
                    : PlayFabUpgradeCharacteristicsCtrl.Instance.GetCharacterUpgradeCharacteristics(characterName);
            var characteristicsValue = upgradesRow.characteristics[characteristicName];
            var characteristicCost =
                ChipsUpgradeSystem.ChipsCharacteristicsCosts[characteristicsValue.GetCurrentLevel() + 1];

            countChipsToBuy = characteristicCost - upgradesRow.GetFreeChipsCount();

            chipsCostText.text = (ChipsUpgradeSystem.ChipCost * countChipsToBuy).ToString();

            // Button amounts are capped at what still fits under the chip maximum. With a maximum
            // of 50 and 46 owned, a 10-chip button offers 4.
            var maxChipCount = ChipsUpgradeSystem.MaxChipsForUpgrade - upgradesRow.GetTotalChipsCount();
            foreach (var buyChipsButton in buyChipsButtons)
            {
                buyChipsButton.PackButton.SetButton(
                    buyChipsButton.ChipsCount < maxChipCount ? buyChipsButton.ChipsCount : maxChipCount, this);
            }

            // The buy window opens only if the character's total chips meet its unlock price (a
            // price of 0 or less always passes); otherwise the warning window opens. The else
            // branch hides only the buy window.
            if (upgradesRow.GetFreeChipsCount() < characteristicCost ||
                upgradesRow.GetTotalChipsCount() < ChipsUpgradeSystem.MaxChipsForUpgrade)
            {
                var requiredChipsCount = ChipsUpgradeSystem.CharsUnlockInfo.GetCharacterUnlockPrice(CurrentCharacterName);
                var hasEnoughChips = requiredChipsCount <= 0 || requiredChipsCount <= upgradesRow.GetTotalChipsCount();
                notEnoughtChipsWarningWindow.SetActive(!hasEnoughChips);
                buyChipsWindow.SetActive(hasEnoughChips);
            }
            else
            {
                buyChipsWindow.SetActive(false);
            }
        }

        /// <summary>
        /// The Show animation restarts only if the loading block was hidden, so repeated calls do
        /// not restart it.
        /// </summary>
        public void EnableLoadingBlock()
        {
            if (!loadingObject.activeSelf)
            {
                loadingObject.SetActive(true);
                loadingObject.GetComponent<Animator>().Play("Show", -1, 0);
            }
        }

        /// <summary>
        /// Only stores the name and asks for confirmation. The request itself is sent by
        /// ForceDecreaseCharacteristics.
        /// </summary>
        [UsedImplicitly]
        public void DecreaseCharacteristic(string characteristicName)
        {
            decreasingCharacteristicsName = characteristicName;
            decreaseWarningObject.SetActive(true);
        }

        /// <summary>
        /// Buys chipsCount chips, then upgrades immediately in the purchase callback. It passes
        /// false so that BuyChipsCommonPart does not also call IncreaseCharacteristic.
        /// </summary>
        public void BuyAdditionalChipsAndUpgradeCharacteristics(Action onFinish,
            string newCharacteristicsName, int chipsCount)
        {
            lastCharacteristicsName = newCharacteristicsName;
            BuyChipsCommonPart(false, () =>
                {
                    ImmediateUpgradeCharacteristics(onFinish, newCharacteristicsName);
                }, newCharacteristicsName,
                chipsCount);
        }

        /// <summary>
        /// Unlike EnableLoadingBlock, this always restarts the Show animation. The callback hides
        /// the buy window, refreshes with animation on this characteristic, then calls onFinish.
        /// </summary>
        public void ImmediateUpgradeCharacteristics(Action onFinish, string newCharacteristicsName)
        {
            loadingObject.SetActive(true);
            loadingObject.GetComponent<Animator>().Play("Show", -1, 0);
            requestHelper.ImmediatelyUpgradeCharacteristics(newCharacteristicsName, CurrentCharacterName,
                () =>
                {
                    buyChipsWindow.gameObject.SetActive(false);
                    loadingObject.SetActive(false);
                    UpdateWindow(newCharacteristicsName);
                    onFinish?.Invoke();
                });
        }

        [UsedImplicitly]
        public void BuyAdditionalChips(bool beginUpgradeImmediately)
        {
            // The price check uses countChipsToBuy from the last UpdateBuyChipsWindow. If the "MO"
            // balance is too low, the bills window opens instead of a purchase.
            if (ChipsUpgradeSystem.ChipCost * countChipsToBuy >
                PlayFabUserInfoCtrl.GetCurrency("MO"))
            {
                buyBillsWindow.SetActive(true);
            }
            else
            {
                BuyChipsCommonPart(beginUpgradeImmediately, null, lastCharacteristicsName, countChipsToBuy);
            }
        }

        /// <summary>
        /// The purchase item id is built from the current character name. In the callback the UI is
        /// refreshed before onFinishAction. The optional upgrade passes an empty character name, so
        /// it uses the freshly loaded current row.
        /// </summary>
        private void BuyChipsCommonPart(bool beginUpgradeImmediately, Action onFinishAction, string characteristicsName,
            int chipsCount)
        {
            var itemID = "Chip-" + CurrentCharacterName;

            loadingObject.SetActive(true);
            loadingObject.GetComponent<Animator>().Play("Show", -1, 0);

            requestHelper.BuyChips(itemID, chipsCount, false, () =>
            {
                buyChipsWindow.gameObject.SetActive(false);
                loadingObject.SetActive(false);
                UpdateWindow(characteristicsName);
                onFinishAction?.Invoke();
                if (beginUpgradeImmediately)
                {
                    IncreaseCharacteristic(characteristicsName, "");
                }
            });
        }

        /// <summary>
        /// Sends the decrease for the characteristic stored by DecreaseCharacteristic, then
        /// refreshes without animation.
        /// </summary>
        [UsedImplicitly]
        public void ForceDecreaseCharacteristics()
        {
            decreaseWarningObject.SetActive(false);
            EnableLoadingBlock();

            requestHelper.DecreaseCharacteristicsLevel(
                decreasingCharacteristicsName, CurrentCharacterName, RefreshWindowWithoutAnimations);
        }

        /// <summary>
        /// Closes the bills prompt and opens the shop on its "Money" section.
        /// </summary>
        [UsedImplicitly]
        public void GoToShopForBills()
        {
            buyBillsWindow.SetActive(false);
            WindowManager.PopRedundantPanels(3);
            WindowManager.PushPanel(PanelType.ShopPanel,
                true, newPanel => newPanel.GetComponent<ShopPanel>().OnMenuClickByName("Money"));
        }

        /// <summary>
        /// Closes the conflict window and opens the shop's premium section.
        /// </summary>
        [UsedImplicitly]
        public void GoToShopForPremium()
        {
            upgradeConflictWindow.Deactivate();
            WindowManager.PopRedundantPanels(3);
            WindowManager.PushPanel(PanelType.ShopPanel,
                true, newPanel => newPanel.GetComponent<ShopPanel>().OnClickPremiums());
        }

        public void ShowBuyBillsWindow()
        {
            buyBillsWindow.gameObject.SetActive(true);
        }
        
        /// <summary>
        /// Buys from a chip pack button. After the refresh it rebuilds the buy window for
        /// lastCharacteristicsName, so the shortfall and button caps reflect the new counts.
        /// </summary>
        public void BuyChips(int count)
        {
            loadingObject.SetActive(true);
            var itemID = "Chip-" + CurrentCharacterName;

            requestHelper.BuyChips(itemID, count, true, () =>
            {
                UpdateWindow();
                loadingObject.SetActive(false);
                UpdateBuyChipsWindow(lastCharacteristicsName, CurrentCharacterName);
            });
        }

        public void ShowPanel(UpgradeHeroSpeedUpRecommendationDetails details)
        {
            ShowRecommendation(details.UpgradeCharacterInfo.CharacterId);
        }

        public void ShowPanel(UpgradeHeroRecommendationDetails details)
        {
            ShowRecommendation(details.UpgradeCharacterInfo.CharacterId);
        }

        /// <summary>
        /// Selects the character first, then opens the panel for it with a fade-in.
        /// </summary>
        private void ShowRecommendation(string characterId)
        {
            CharactersPanel.ForceSelectCharacter(characterId);
            
            SetWindowActive(false, characterId);
        }
    }
}
