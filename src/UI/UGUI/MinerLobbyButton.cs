/*
 * Drives the lobby miner button: a progress icon, a ready-to-claim effect and a countdown text.
 * Update polls the miner controller every UpdateDelay seconds. It picks the active miner, or the
 * miner available for purchase when none is active, and passes it to UpdateButtonState. That
 * method either shows progress and the time until the next part, or the time left on a purchase
 * discount. Logging out resets the button to its not-bought look.
 */
using System.Linq;
using Core.Helpers;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class MinerLobbyButton : MonoBehaviour
    {
        [SerializeField] private Button button;
        [SerializeField] private CanvasGroup buttonCanvasGroup;
        [SerializeField] private MinerProgress[] activeParts;
        [SerializeField] private AlphaTweenerReplace[] partReadyToClaimTweeners;
        [SerializeField] private Text discountTimer;

        private const float UpdateDelay = 0.5f;
        /// <summary>
        /// This is the countdown until the next poll. Setting it to -1 forces a refresh on the next
        /// frame.
        /// </summary>
        private float nextUpdateDelay;

        public void OnButtonClick()
        {
            if (PlayFabMinerCtrl.ActiveMinerExist())
            {
                PlayFabMinerCtrl.ShowActiveMinerInfo();
            }
            else
            {
                PlayFabMinerCtrl.ShowAvailableForBuyMinerInfo();
                // Forcing the next Update makes the button reflect any change the purchase view
                // causes without waiting out the delay.
                nextUpdateDelay = -1;
            }
        }

        private void UpdateButtonState([CanBeNull] MinerUIInfo minerInfo, bool active, bool discount)
        {
            if (minerInfo == null)
            {
                discountTimer.enabled = false;
                SetNoBoughtButtonState();
                return;
            }

            if (active)
            {
                discountTimer.enabled = true;

                ShowIconsWithProgress(minerInfo.NextPartProgressPercent);

                var remainingTime = minerInfo.NextPartDate - PlayFabCtrl.ServerTime;
                // The timer is blanked when the remaining time has no value or the next part date
                // is already past.
                if (remainingTime == null || PlayFabCtrl.ServerTime > minerInfo.NextPartDate)
                {
                    discountTimer.text = "";
                    return;
                }

                discountTimer.text = remainingTime.Value.TimeSpanForGay();
            }
            else
            {
                if (!discount)
                {
                    discountTimer.enabled = false;
                    return;
                }

                discountTimer.enabled = true;

                if (PlayFabCtrl.ServerTime > PlayFabMinerCtrl.DiscountExpiredDate)
                {
                    discountTimer.text = "";
                }
                else
                {
                    var remainingTime = PlayFabMinerCtrl.DiscountExpiredDate - PlayFabCtrl.ServerTime;
                    discountTimer.text = remainingTime.TimeSpanForGay();
                }

                // While a discount is shown, the delay is reset every time, so the discount
                // countdown refreshes on every frame instead of every half second.
                nextUpdateDelay = -1;
            }
        }

        private void SetNoBoughtButtonState()
        {
            // A progress of -1 turns off the ready effect and every part image. A part is shown
            // only if its threshold is -1 or lower.
            ShowIconsWithProgress(-1);
        }

        private void ShowIconsWithProgress(int progressInPercents)
        {
            // The ready-to-claim tweeners run only at exactly 100 percent.
            partReadyToClaimTweeners.ForEach(tweener => tweener.enabled = progressInPercents == 100);
            
            activeParts.ForEach(activePart =>
            {
                activePart.activateImages.ForEach(actImage => actImage.enabled = false);
                if (activePart.activatedText != null)
                {
                    activePart.activatedText.enabled = false;
                }
            });
            // The last part in array order whose threshold has been reached is chosen. For
            // example, with thresholds 0, 50 and 100 and progress 75, the part at 50 is shown.
            var partThatShouldBeShown = activeParts.LastOrDefault(activePart => activePart.ProgressPercent <= progressInPercents);
            // If no part matched, LastOrDefault returns the default MinerProgress, and this
            // comparison treats that as "nothing to show".
            if (!default(MinerProgress).Equals(partThatShouldBeShown))
            {
                partThatShouldBeShown.activateImages.ForEach(image => image.enabled = true);
                if (partThatShouldBeShown.activatedText != null)
                {
                    partThatShouldBeShown.activatedText.enabled = true;
                }
            }
        }

        private void Update()
        {
            // Nothing updates until the controller has loaded miner info. The delay also stays
            // unchanged until then.
            if (!PlayFabMinerCtrl.HasMinersInfo)
            {
                return;
            }

            if (nextUpdateDelay > 0)
            {
                nextUpdateDelay -= Time.deltaTime;
                return;
            }

            nextUpdateDelay =UpdateDelay;

            var hasDiscount = PlayFabMinerCtrl.DiscountMiner;
            var activeMinerExist = PlayFabMinerCtrl.ActiveMinerExist();
            var currentMinerInfo = activeMinerExist ? PlayFabMinerCtrl.GetActiveMinerInfo() : PlayFabMinerCtrl.GetAvailableForBuyMinerInfo();
            if (currentMinerInfo == null)
            {
                return;
            }

            UpdateButtonState(currentMinerInfo, activeMinerExist, hasDiscount);
        }

        private void Awake()
        {
            PlayFabLoginCtrl.onLogOut += OnLogOut;
        }

        /// <summary>
        /// Logging out resets the icons and hides and empties the timer. The next poll with loaded
        /// data updates the button again.
        /// </summary>
        private void OnLogOut()
        {
            SetNoBoughtButtonState();
            discountTimer.enabled = false;
            discountTimer.text = "";
        }

        private void OnDestroy()
        {
            PlayFabLoginCtrl.onLogOut -= OnLogOut;
        }
    }
}
