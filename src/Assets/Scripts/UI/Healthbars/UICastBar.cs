/*
 * Fills a cast-progress image from 0 to 1 over a set duration and hides its container when time is
 * up. Show starts a cast and Update advances it each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using Core.GameLogic.GameObjects;
using Core.Network;
using UnityEngine.Networking;

namespace Assets.Scripts.UI.Healthbars
{
    public class UICastBar : MonoBehaviour 
    {
        [SerializeField] private GameObject castBarContainer;
        [SerializeField] private Image      castBar;

        private float endTime;
        private float startTime;

        [UsedImplicitly] private void Update()
        {
            // endTime starts at 0, so the container is hidden on the first frame, and Show(true,
            // 0) lasts only until the next Update.
            if (Time.time >= endTime)
            {
                Show(false, 0);
                return;
            }
            UpdateProgress();
        }

        protected void UpdateProgress()
        {
            // Show(true, 2) at Time.time 10 gives 0.5 at 11 and hides the bar at 12.
            float progress = (Time.time - startTime) / (endTime - startTime);
            castBar.fillAmount = Mathf.Clamp(progress, 0.0f, 1.0f);
        }

        public void Show(bool show, float time = 0)
        {
            startTime = Time.time;
            endTime = Time.time + time;
            SetContainerActive(show);
            UpdateProgress();
        }

        private void SetContainerActive(bool newActiveState)
        {
            if (castBarContainer.activeSelf != newActiveState)
            {
                castBarContainer.SetActive(newActiveState);
            }
        }
    }
}
