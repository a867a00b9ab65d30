/*
 * Drives one characteristic's upgrade button, switching between a start view with chip cost and
 * duration, a speed-up view with a live countdown and skip price, and a maximum-level state. Set
 * caches the components and picks the state from the level, the IsUnderUpgrade flag and
 * TimeToActivate against PlayFab server time. While an upgrade runs, Update refreshes the
 * countdown each frame and, once the deadline passes, swaps back to the start view and asks the
 * CharacterUpgradeBlock window to refresh. Costs and durations come from ChipsUpgradeSystem lists
 * indexed by the next level.
 */
using System;
using Core.ClientMigration.Math;
using Core.Helpers;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using SolleTia.CharacterUpgrades.UI;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace SolleTia.CharacterUpgrades
{
    public class IncreaseCharacteristicsButton : MonoBehaviour
    {
        [SerializeField] private GameObject beginUpgradeBlock;
        [SerializeField] private GameObject speedUpUpgradeBlock;
        [SerializeField] private Text remainingTimeText;
        [SerializeField] private GameObject maximumSprite;
        [SerializeField] private Text upgradeChipsCostText;
        [SerializeField] private Text speedUpUpgradeCostText;

        private CharacteristicsValue currentCharacteristics;
        private bool isCharacteristicsUpgradingInThisMoment;
        private Image selfImage;
        private Button selfButton;
        [SerializeField] private Text timeForUpgradeText;
        [SerializeField] private Text timeBeforeUpgradeText;
        [SerializeField] private Sprite increaseSprite;
        [SerializeField] private Sprite speedUpSprite;

        /// <summary>
        /// Cleared at maximum level so Update stops refreshing; set to true by Set otherwise.
        /// </summary>
        private bool needUpdate;
        [SerializeField] private GameObject increaseOptionBlock;
        private bool currentTutorialLock;
        [SerializeField] private GameObject timerObject;
        /// <summary>
        /// Remembered so Update can pass it to CharacterUpgradeBlock.UpdateWindow when an upgrade
        /// finishes.
        /// </summary>
        private string lastCharacteristicId;

        public void Set(string characterId, string characteristicsId, CharacteristicsValue characteristics, bool tutorialLock = false)
        {
            if (selfImage == null)
            {
                selfImage = GetComponent<Image>();
            }
            if (selfButton == null)
            {
                selfButton = GetComponent<Button>();
            }

            currentCharacteristics = characteristics;
            lastCharacteristicId = characteristicsId;
            // The last index of the cost list is the highest level: with 5 costs, level 4 is
            // maximum and levels 0 to 3 can still read index level + 1 below.
            if (currentCharacteristics.GetCurrentLevel() >= ChipsUpgradeSystem.ChipsCharacteristicsCosts.Count - 1)
            {
                selfButton.interactable = false;
                needUpdate = false;
                increaseOptionBlock.SetActive(false);
                UpdateMaximumSprite();
                selfImage.sprite = increaseSprite;
                return;
            }
            
            currentTutorialLock = tutorialLock;
            increaseOptionBlock.SetActive(true);
            selfButton.interactable = !tutorialLock;
            
            needUpdate = true;
            // Running only while flagged and the server time is still before TimeToActivate; a
            // finished upgrade that is still flagged counts as ready for a new one.
            isCharacteristicsUpgradingInThisMoment = 
                characteristics.IsUnderUpgrade && PlayFabCtrl.ServerTime < characteristics.TimeToActivate;
            // This condition is the negation of the one above, so exactly one of the two blocks is
            // active.
            beginUpgradeBlock.SetActive(!characteristics.IsUnderUpgrade ||
                                        characteristics.IsUnderUpgrade &&
                                        PlayFabCtrl.ServerTime >= characteristics.TimeToActivate);
            speedUpUpgradeBlock.SetActive(isCharacteristicsUpgradingInThisMoment);
            
            // Passes true exactly when the upgrade is still running, choosing the countdown over
            // the next-level duration.
            SetRemainingTimeText(!beginUpgradeBlock.activeSelf);

            if (beginUpgradeBlock.activeSelf)
            {
                upgradeChipsCostText.text = ChipsUpgradeSystem
                    .ChipsCharacteristicsCosts[currentCharacteristics.GetCurrentLevel() + 1].ToString();
            }

            if (speedUpUpgradeBlock.activeSelf)
            {
                SetSpeedUpText();
            }

            selfImage.sprite = beginUpgradeBlock.activeSelf ? increaseSprite: speedUpSprite;
            
            UpdateMaximumSprite();
        }

        /// <summary>
        /// With state true and an upgrade running, shows the time left under the before-upgrade
        /// label and hides text and timer once no seconds remain; otherwise shows the next level's
        /// full duration under the time-for-upgrade label.
        /// </summary>
        private void SetRemainingTimeText(bool state)
        {
            if (state)
            {
                if (isCharacteristicsUpgradingInThisMoment)
                {
                    var timeSpan = currentCharacteristics.TimeToActivate - PlayFabCtrl.ServerTime;
                    remainingTimeText.text = StringFormatHelper.TimeSpanForGay(timeSpan, false, 2);
                    remainingTimeText.EnableSafe(timeSpan.TotalSeconds > 0);
                    timerObject.SetActiveSafe(remainingTimeText.enabled);
                    timeForUpgradeText.EnableSafe(false);
                    timeBeforeUpgradeText.EnableSafe(true);
                }
                else
                {
                    var timeSpan = new TimeSpan(0, 0, 0,
                        ChipsUpgradeSystem.ChipsCharacteristicsDurations[currentCharacteristics.GetCurrentLevel() + 1]);
                    remainingTimeText.text = StringFormatHelper.TimeSpanForGay(timeSpan, false, 2);
                    timeForUpgradeText.EnableSafe(true);
                    timeBeforeUpgradeText.EnableSafe(false);
                }
                return;
            }
            // Duration entries are seconds: 3600 becomes a one-hour span, while a zero duration
            // hides the text, timer and label.
            var time = ChipsUpgradeSystem.ChipsCharacteristicsDurations[currentCharacteristics.GetCurrentLevel() + 1];
            var tm = new TimeSpan(0, 0, 0, time);
            remainingTimeText.EnableSafe(tm.TotalSeconds > 0);
            timerObject.SetActiveSafe(remainingTimeText.enabled);
            timeForUpgradeText.EnableSafe(remainingTimeText.enabled);
            timeBeforeUpgradeText.EnableSafe(false);
            remainingTimeText.text = StringFormatHelper.TimeSpanForGay(tm, false, 2);
        }

        /// <summary>
        /// Both the full next-level duration and the whole seconds left go through
        /// SkipsEntitiesMathHelper.CalculateCost; the remaining price is capped at the full one,
        /// and a negative result is shown as 0.
        /// </summary>
        private void SetSpeedUpText()
        {
            var currentLevel = currentCharacteristics.GetCurrentLevel();
            var upgradeTime = SkipsEntitiesMathHelper.CalculateCost(ChipsUpgradeSystem
                .ChipsCharacteristicsDurations[currentLevel + 1]);
            var remainingTime =
                SkipsEntitiesMathHelper.CalculateCost((int) (currentCharacteristics.TimeToActivate - PlayFabCtrl.ServerTime)
                    .TotalSeconds);
            if (remainingTime > upgradeTime)
            {
                remainingTime = upgradeTime;
            }
            speedUpUpgradeCostText.text = remainingTime < 0 ? "0" : remainingTime.ToString();
        }
        [UsedImplicitly]
        void Update()
        {
            // Skips all work when idle or at maximum level, so the countdown is refreshed only
            // during a running upgrade.
            if (!isCharacteristicsUpgradingInThisMoment || !needUpdate)
                return;
            // Uses a strict comparison, while Set already treats an equal time as finished.
            var isIncreaseEnd = PlayFabCtrl.ServerTime > currentCharacteristics.TimeToActivate;
            if (isIncreaseEnd)
            {
                isCharacteristicsUpgradingInThisMoment = false;
                beginUpgradeBlock.SetActive(true);
                speedUpUpgradeBlock.SetActive(false);
                // The blocks are flipped first, then the parent window is refreshed for the
                // remembered characteristic.
                WindowManager.GetWindow<CharacterUpgradeBlock>().UpdateWindow(lastCharacteristicId);
            }
            SetRemainingTimeText(!isIncreaseEnd);
            SetSpeedUpText();
            UpdateMaximumSprite();
        }

        /// <summary>
        /// A tutorial lock always hides the maximum marker; otherwise an assigned
        /// increaseOptionBlock decides by being inactive, replacing the two-block check, and the
        /// null checks let these fields stay unassigned.
        /// </summary>
        private void UpdateMaximumSprite()
        {
            var state = false;
            if (!currentTutorialLock)
            {
                if (beginUpgradeBlock != null && speedUpUpgradeBlock != null)
                {
                    state = !beginUpgradeBlock.activeSelf && !speedUpUpgradeBlock.activeSelf;
                }
                if (increaseOptionBlock != null)
                {
                    state = !increaseOptionBlock.activeSelf;
                }
            }

            if (maximumSprite != null)
            {
                maximumSprite?.SetActive(state);
            }
        }
    }
}
