/*
 * Shows the days left in the current season each time the reward panel opens, and hides the panel
 * when its background is tapped.
 */
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class SeasonRewardPanel : MonoBehaviour
    {
        public Text commonInfoLabel;
        public Text remainingTimeLabel;

        public void OnEnable()
        {
            System.DateTime endDate = PlayFabSeasonCtrl.CurrentSeasonEndDate();
            // DateTime.MinValue means no season end date is known, and in that case the countdown
            // label is hidden.
            if (endDate != System.DateTime.MinValue)
            {
                // The cast truncates toward zero, so 2.9 days left shows as 2. A season that has
                // already ended is clamped to 0.
                int remainingDays = (int)(endDate - System.DateTime.Now).TotalDays;
                if (remainingDays < 0)
                {
                    remainingDays = 0;
                }
                remainingTimeLabel.text = string.Format(Localization.Get("statistics_screen_season_remaining_time_label"), remainingDays);
            }
            else
            {
                remainingTimeLabel.gameObject.SetActive(false);
            }
        }

        public void OnTapBackground()
        {
            gameObject.SetActive(false);
        }
    }
}
