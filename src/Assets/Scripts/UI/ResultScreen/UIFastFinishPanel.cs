/*
 * A panel for a fast-finish vote: a request panel with a countdown and a result panel that closes
 * itself after showVoteResultTimeout. Confirm and decline both hide the request panel and stop the
 * running request timer. The coroutine handles are kept in fields so the close handlers can stop
 * them.
 */
using UnityEngine;
using UnityEngine.UI;
using Debug = Core.Debug;

namespace Assets.Scripts.UI.ResultScreen
{
    public class UIFastFinishPanel : MonoBehaviour
    {
        [SerializeField]
        private float showVoteResultTimeout = 5f;

        [SerializeField]
        private GameObject fastFinishPanel;

        [SerializeField]
        private Text titleLabel;

        [SerializeField]
        private Text timerLabel;

        [SerializeField]
        private GameObject fastFinishResultPanel;

        [SerializeField]
        private Text fastFinishResultLabel;

        /// <summary>
        /// Timeout and start time for the countdown, both measured in scaled Time.time.
        /// </summary>
        private float fastFinishRequestTimeout;
        private float fastFinishRequestTime;

        private Coroutine requestTimerCoroutine;
        private Coroutine showResultTimerCoroutine;

        public void OnFastFinishConfirmed()
        {
            fastFinishPanel.SetActive(false);
            if (requestTimerCoroutine != null)
            {
                StopCoroutine(requestTimerCoroutine);
                requestTimerCoroutine = null;
            }
            
            Debug.LogError("REMOVEDDD");
        }

        public void OnFastFinishDeclined()
        {
            fastFinishPanel.SetActive(false);
            if (requestTimerCoroutine != null)
            {
                StopCoroutine(requestTimerCoroutine);
                requestTimerCoroutine = null;
            }
            
            Debug.LogError("REMOVEDDD");
        }

        /// <summary>
        /// Closing by hand also stops the auto-close coroutine, so it cannot fire later.
        /// </summary>
        public void OnFastFinishResultClose()
        {
            fastFinishResultPanel.SetActive(false);

            if (showResultTimerCoroutine != null)
            {
                StopCoroutine(showResultTimerCoroutine);
                showResultTimerCoroutine = null;
            }
        }

        public void ShowFastFinishPanel(string playePlayFabId, float timeout)
        {
            fastFinishPanel.SetActive(true);
            ConfigureTitleLabel(playePlayFabId);
            ConfigureTimerLabel(timeout);
        }

        public void ShowFastFinishResultPanel(bool fastFinishConfirmed, int teamId)
        {
            Debug.LogError("REMOVEDDD");
        }

        private void ConfigureVoteResultLabel(bool fastFinishConfirmed, int teamId)
        {
            Debug.LogError("REMOVEDDD");
        }

        private void ConfigureTitleLabel(string playePlayFabId)
        {
            Debug.LogError("REMOVEDDD");
        }

        private void ConfigureTimerLabel(float timeout)
        {
            fastFinishRequestTimeout = timeout;
            fastFinishRequestTime = Time.time;
            
            Debug.LogError("REMOVEDDD");
        }

        /// <summary>
        /// Refreshes the label once per second until the timeout passes, then StopRequestTimer
        /// treats the expiry as a decline.
        /// </summary>
        private System.Collections.IEnumerator UpdateTimerLabelCoroutine()
        {
            UpdateTimerLabel();
            while (Time.time - fastFinishRequestTime < fastFinishRequestTimeout)
            {
                UpdateTimerLabel();

                yield return new WaitForSeconds(1f);
            }

            StopRequestTimer();
        }

        /// <summary>
        /// Auto-closes the result panel after showVoteResultTimeout seconds.
        /// </summary>
        private System.Collections.IEnumerator WaitForCloseFastFinishResults()
        {
            yield return new WaitForSeconds(showVoteResultTimeout);
            OnFastFinishResultClose();
        }

        private void UpdateTimerLabel()
        {
            // The remaining time is rounded to whole seconds before it is split into minutes and
            // seconds.
            float seconds = Mathf.Round(fastFinishRequestTimeout - (Time.time - fastFinishRequestTime));
            // Minutes are floored, so 90 seconds shows as 01 : 30.
            string minutesStr = Mathf.Floor(seconds / 60f).ToString("00");
            string secondsStr = Mathf.Round(seconds % 60f).ToString("00");
            timerLabel.text = minutesStr + " : " + secondsStr;
        }

        /// <summary>
        /// The field is cleared before OnFastFinishDeclined runs, so decline skips its own stop
        /// step and only hides the panel.
        /// </summary>
        private void StopRequestTimer()
        {
            if (requestTimerCoroutine != null)
            {
                StopCoroutine(requestTimerCoroutine);
                requestTimerCoroutine = null;
                OnFastFinishDeclined();
            }
        }
    }
}
