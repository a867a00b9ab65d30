/*
 * Popup that lets the player finish a running characteristic upgrade at once, either by paying the
 * "MO" currency or by watching an ad. Activate records the upgrade's value, id and character,
 * shows the matching characteristic image and texts, and opens the window. Update then refreshes
 * the remaining time and the cost every frame, and closes the window once the server time passes
 * the activation time. Paying sends a request through characterUpgradeBlock's RequestHelper and
 * swaps the buttons for a progress indicator. requestInProgress keeps the window open and ignores
 * further presses until SpeedUpCallback runs, which closes the window and asks the upgrade block
 * to redraw.
 */
using Core.ClientMigration.Math;
using Core.Helpers;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using SolleTia.CharacterUpgrades;
using SolleTia.CharacterUpgrades.UI;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.CharacterUpgrade
{
    public class SpeedUpHeroUpgradeWindow : MonoBehaviour
    {
        [SerializeField]
        private Text titleText;

        [SerializeField]
        private Text characteristicsText;

        [SerializeField]
        private Text characteristicsUpgradeRemainingTime;

        /// <summary>
        /// Candidates searched by CharacteristicsId in Activate; only the matching entry has its
        /// image shown.
        /// </summary>
        [SerializeField]
        private CharacteristicsTypes[] characteristicsTypes;

        [SerializeField]
        private Text upgradeNowCostText;

        [SerializeField]
        private GameObject progressionObject;

        [SerializeField]
        private Button speedUpNowButton;
        
        [SerializeField]
        private CharacterUpgradeBlock characterUpgradeBlock;

        [SerializeField]
        private AdsButton adsButton;
        
        /// <summary>
        /// Null until Activate finds a matching entry; while it is null, Update does nothing.
        /// </summary>
        private CharacteristicsTypes _currentCharacterType;

        private CharacteristicsValue _currentCharacteristicsValue;
        
        /// <summary>
        /// Holds the characteristics id given to Activate; it is sent with the speed-up request and
        /// passed to the upgrade block's refresh.
        /// </summary>
        private string _lastSelectedCharacteristicsName;

        private string _lastCharacterName;

        /// <summary>
        /// True from sending the paid request until SpeedUpCallback runs; while it is set,
        /// Deactivate and further purchase presses are ignored.
        /// </summary>
        private bool requestInProgress;

        /// <summary>
        /// Lets Awake run its setup only once, since Activate also calls it.
        /// </summary>
        private bool inited;


        public void Activate(string characteristicsId, CharacteristicsValue value, string characterName)
        {
            // Called directly so the ads button is initialized before it is configured below, even
            // when Unity has not yet run Awake on this inactive object; the inited flag turns a
            // second call into a no-op.
            Awake();

            // Resets the view left by a previous paid request: progress indicator hidden, both
            // purchase buttons shown.
            progressionObject.SetActiveSafe(false);
            speedUpNowButton.gameObject.SetActiveSafe(true);
            adsButton.gameObject.SetActiveSafe(true);
            requestInProgress = false;
            _currentCharacterType = null;
            _currentCharacteristicsValue = value;
            _lastCharacterName = characterName;
            _lastSelectedCharacteristicsName = characteristicsId;
            // The ad key joins id and character with an underscore, e.g. "armor" and "knight" give
            // "armor_knight".
            adsButton.ConfigureUpgradeSpeedUpAds($"{characteristicsId}_{characterName}");
            foreach (var c in characteristicsTypes)
            {
                if (c.CharacteristicsId == characteristicsId)
                {
                    c.CharacteristicsImage.gameObject.SetActive(true);
                    _currentCharacterType = c;
                }
                else
                {
                    c.CharacteristicsImage.gameObject.SetActive(false);
                }
            }

            // With no match the window is not opened, and Update stays idle because
            // _currentCharacterType is null.
            if (_currentCharacterType == null)
            {
                Debug.LogError("Can't find current characteristics with id = " + characteristicsId);
                return;
            }

            characteristicsText.text = Localization.Get(_currentCharacterType.CharacteristicsTranslation, true);
            titleText.text = Localization.Get("advertisement_speed_up_upgrade", true);

            // Fills the timer text and cost before the window is shown.
            WriteTimeToActivate();
            gameObject.SetActive(true);
            SetSpeedUpText();
        }

        private void Update()
        {
            if (_currentCharacterType == null)
            {
                return;
            }

            WriteTimeToActivate();
        }

        private void WriteTimeToActivate()
        {
            // Once the activation time is behind the server time, the upgrade is done and the
            // window closes, unless a paid request is pending.
            if (_currentCharacteristicsValue.TimeToActivate < PlayFabCtrl.ServerTime)
            {
                Deactivate();
                return;
            }

            if (!characteristicsUpgradeRemainingTime.gameObject.activeSelf)
            {
                characteristicsUpgradeRemainingTime.gameObject.SetActive(true);
            }

            var currentUpdateLeftTime = _currentCharacteristicsValue.TimeToActivate - PlayFabCtrl.ServerTime;
            characteristicsUpgradeRemainingTime.text = StringFormatHelper.TimeSpanForGay(currentUpdateLeftTime, false, 2u);

            // The cost is refreshed every frame because it shrinks with the remaining time.
            SetSpeedUpText();
        }

        private void SetSpeedUpText()
        {
            // ChipsCharacteristicsDurations needs an entry at current level + 1, the level being
            // upgraded to.
            var nextLevel = _currentCharacteristicsValue.GetCurrentLevel() + 1;
            var cost = SkipsEntitiesMathHelper.CalculateCost(ChipsUpgradeSystem.ChipsCharacteristicsDurations[nextLevel]);
            // Cost of the time still left in whole seconds, capped at the cost of that level's
            // full duration. With a full cost of 50, a remaining-time cost of 70 shows 50, while
            // 20 shows 20.
            var currentCost = SkipsEntitiesMathHelper.CalculateCost((int)(_currentCharacteristicsValue.TimeToActivate - PlayFabCtrl.ServerTime).TotalSeconds);

            if (currentCost > cost)
            {
                currentCost = cost;
            }
            
            // A negative cost is shown as "0".
            upgradeNowCostText.text = currentCost < 0 ? "0" : currentCost.ToString();
        }

        /// <summary>
        /// Hides the window except while a paid request is pending, so neither the timer nor an ad
        /// click can close it before SpeedUpCallback arrives.
        /// </summary>
        public void Deactivate()
        {
            if (requestInProgress)
            {
                return;
            }

            gameObject.SetActive(false);
        }

        [UsedImplicitly]
        public void SpeedUpCharacteristics()
        {
            if (requestInProgress)
            {
                return;
            }

            if (SkipsEntitiesMathHelper.CalculateCost((int)(_currentCharacteristicsValue.TimeToActivate - PlayFabCtrl.ServerTime).TotalSeconds) > PlayFabUserInfoCtrl.GetCurrency("MO"))
            {
                NotificationViewManager.ShowInsufficientFundsWindow(0, InsufficientFundsWindowType.Money, null, null);
                return;
            }
            
            // Set before the request so that a repeated press or a timer-driven Deactivate is
            // ignored until the callback.
            requestInProgress = true;
            characterUpgradeBlock.RequestHelper.FinishCharacteristicsLearningByMoney(_lastSelectedCharacteristicsName, _lastCharacterName, SpeedUpCallback);
            ShowProgression();
        }

        [UsedImplicitly]
        private void OnDisable()
        {
            // Detaches OnIncreaseCharacteristics from the upgrade block's OnUpdateWindow event
            // while this window is disabled.
            characterUpgradeBlock.OnUpdateWindow -= OnIncreaseCharacteristics;
        }

        [UsedImplicitly]
        private void Awake()
        {
            if (inited)
            {
                return;
            }
            adsButton.InitializeAdsButton(AdsCtrl.AdsType.UpgradeSpeedUpAds, ShowAdsCallback, OnClickShowAds);
            inited = true;
        }
        
        private void OnClickShowAds()
        {
            // Hides the window and shows the upgrade block's loading block while the ad plays;
            // ShowAdsCallback later refreshes the block whatever the ad result.
            Deactivate();
            characterUpgradeBlock.EnableLoadingBlock();
        }

        private void ShowAdsCallback(bool result)
        {
            characterUpgradeBlock.UpdateWindow(_lastSelectedCharacteristicsName);
        }
        
        private void SpeedUpCallback()
        {
            // Cleared first, otherwise Deactivate would return without hiding the window.
            requestInProgress = false;
            Deactivate();
            characterUpgradeBlock.UpdateWindow(_lastSelectedCharacteristicsName);
        }

        private void ShowProgression()
        {
            // Swaps both purchase buttons for the progress indicator; Activate restores them.
            progressionObject.SetActiveSafe(true);
            speedUpNowButton.gameObject.SetActiveSafe(false);
            adsButton.gameObject.SetActiveSafe(false);
        }

        [UsedImplicitly]
        private void OnIncreaseCharacteristics()
        {
            // Hides the window directly, without the requestInProgress check that Deactivate
            // makes.
            gameObject.SetActive(false);
        }
    }
}
