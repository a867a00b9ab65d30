/*
 * Activate matches the two characteristic ids against the configured entries to pick images and
 * localized names, then shows the window and writes the remaining time. Update rewrites that time
 * every frame while a running value is held. Once the activation time is before the server time,
 * Deactivate clears the value, which stops the per-frame updates.
 */
using Core.Helpers;
using SolleTia.BackEnd;
using SolleTia.CharacterUpgrades;
using SolleTia.CharacterUpgrades.UI;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.UGUI
{
    /// <summary>
    /// Tells that a hero's characteristic is still being upgraded, so another one cannot start:
    /// the running characteristic on the left, the requested one on the right, and the time the
    /// running upgrade still needs. It closes itself when that upgrade is done.
    /// </summary>
    public class ConflictWindowInCharacterUpgradeBlock : MonoBehaviour
    {
        [SerializeField] private CharacteristicsTypes[] characteristicsTypes;
        [SerializeField] private Text runningCharacteristicText;
        [SerializeField] private Text requestedCharacteristicText;
        [SerializeField] private Text remainingTimeText;

        private CharacteristicsValue runningValue;

        public void Activate(string runningCharacteristicId, CharacteristicsValue runningCharacteristicValue,
            string requestedCharacteristicId, CharacteristicsValue requestedCharacteristicValue,
            string requestedCharacterName, string runningCharacterName)
        {
            runningValue = runningCharacteristicValue;

            foreach (var characteristicsType in characteristicsTypes)
            {
                // Each entry is checked against both ids. An entry matching both shows both images
                // and fills both texts, and an id that no entry matches leaves its text as it was.
                var isRunning = characteristicsType.CharacteristicsId == runningCharacteristicId;
                var isRequested = characteristicsType.CharacteristicsId == requestedCharacteristicId;
                characteristicsType.CharacteristicsImage.gameObject.SetActive(isRunning);
                characteristicsType.RightCharacteristicsImage.gameObject.SetActive(isRequested);

                if (isRunning)
                {
                    runningCharacteristicText.text = Localization.Get(characteristicsType.CharacteristicsTranslation, true);
                }

                if (isRequested)
                {
                    requestedCharacteristicText.text = Localization.Get(characteristicsType.CharacteristicsTranslation, true);
                }
            }

            gameObject.SetActive(true);
            // runningCharacteristicValue must not be null, since it is read here at once. This
            // call can also close the window straight away if the upgrade has already finished.
            UpdateRemainingTime();
        }

        public void Deactivate()
        {
            runningValue = null;
            gameObject.SetActive(false);
        }

        private void Update()
        {
            if (runningValue != null)
            {
                UpdateRemainingTime();
            }
        }

        private void UpdateRemainingTime()
        {
            // The check runs before formatting, so a negative span is never shown. At exact
            // equality the remaining time is formatted as zero.
            if (runningValue.TimeToActivate < PlayFabCtrl.ServerTime)
            {
                Deactivate();
                return;
            }

            remainingTimeText.text = StringFormatHelper.TimeSpanForGay(runningValue.TimeToActivate - PlayFabCtrl.ServerTime, false, 2u);
        }
    }
}
