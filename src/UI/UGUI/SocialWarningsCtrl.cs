/*
 * Shows or hides the streams block and the tournament block according to the title news, and sets
 * the tournament title when one is shown. Visibility is worked out only on enable or through an
 * outside UpdateShowing call. Update refreshes only the countdown while the tournament block is
 * visible.
 */
using Core.Helpers;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class SocialWarningsCtrl : MonoBehaviour
    {
        public GameObject tourneyContent;
        public GameObject tournamentPanel;
        public GameObject streamsContent;
        public Text tourneyTimer;
        public Text tournayTitle;
        
        void OnEnable()
        {
            UpdateShowing();
        }

        public void ShowTournament()
        {
            tournamentPanel.SetActive(true);
        }

        void Update()
        {
            UpdateTimer();
        }

        private void UpdateTimer()
        {
            if (tourneyContent.activeSelf)
            {
                if (PlayFabTitleNewsCtrl.tournament == null)
                    return;
                
                var dateDiff = PlayFabTitleNewsCtrl.tournament.startingDate - PlayFabCtrl.ServerTime;

                // Counts down to the tournament start, measured against server time. With the
                // start 90 seconds away the remaining span is formatted; once the start has
                // passed, "Live!" is shown.
                tourneyTimer.text = (dateDiff.TotalSeconds > 0)
                    ? dateDiff.TimeSpanForGay()
                    : "Live!";
            }
        }

        public void UpdateShowing()
        {
            ShowStreams(PlayFabTitleNewsCtrl.HasSomeValidStream());
            if (PlayFabTitleNewsCtrl.tournament == null)
                ShowTourney(false);
            else if ((PlayFabTitleNewsCtrl.tournament.endDate - PlayFabCtrl.ServerTime).TotalSeconds < 0)
                ShowTourney(false);
            else
            {
                ShowTourney(true);
                tournayTitle.text = PlayFabTitleNewsCtrl.tournament.mutchTitle;
                UpdateTimer();
            }
        }
        
        void ShowTourney(bool value)
        {
            // SetActive is only called when the state actually changes.
            if (tourneyContent.activeSelf == value) return;
            tourneyContent.SetActive(value);
        }

        void ShowStreams(bool value)
        {
            if (streamsContent.activeSelf == value) return;
            streamsContent.SetActive(value);
        }

    }
}
