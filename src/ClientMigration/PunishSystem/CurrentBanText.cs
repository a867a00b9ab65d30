using System;
using Core.Helpers;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMigration.PunishSystem
{
    /// <summary>
    /// The time left of the player's matchmaking ban, counted down under the match button. When
    /// it runs out the text hides and the match buttons are drawn again.
    /// </summary>
    public class CurrentBanText : MonoBehaviour
    {
        [SerializeField]
        private Text timeText;

        private float endTime;
        private MatchButtonController controller;

        public void Activate(float banSeconds, MatchButtonController matchButtonController)
        {
            controller = matchButtonController;
            endTime = Time.realtimeSinceStartup + banSeconds;
            gameObject.SetActive(true);
            UpdateTime();
        }

        private void Update()
        {
            UpdateTime();
        }

        private void UpdateTime()
        {
            var secondsLeft = endTime - Time.realtimeSinceStartup;
            if (secondsLeft <= 0)
            {
                gameObject.SetActive(false);
                if (controller != null)
                {
                    controller.UpdateMatchButtons();
                    controller.UpdateDescriptionsVisibility();
                }
                return;
            }
            if (timeText != null)
                timeText.text = StringFormatHelper.TimeSpanToString(TimeSpan.FromSeconds(secondsLeft));
        }
    }
}
