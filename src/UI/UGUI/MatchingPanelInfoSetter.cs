/*
 * Writes the status text and, when requested, animates a row of zero to five dots. The row grows
 * by one dot per second of accumulated frame time and then wraps back to none.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class MatchingPanelInfoSetter : MonoBehaviour
    {
        #region Fields

        [SerializeField]
        private Text infoText;

        [SerializeField]
        private Text dotsText;

        private StringBuilder stringBuilder = new StringBuilder(20);
        private float currentTime = 0;
        private int savedDotsCount = 0;
        private bool animateDots = false;
        #endregion

        #region Methods

        public void SetInfo(string text, bool animateDots)
        {
            this.animateDots = animateDots;
            infoText.text = text;
            ResetInfo();

            Update();
        }

        #endregion

        #region InternalMethods

        void Update()
        {
            if (!animateDots)
            {
                return;
            }

            currentTime += Time.deltaTime;
            // Whole seconds modulo 6: at 7.4 seconds, (6 + 7) % 6 gives 1 dot. The text is rebuilt
            // only when the count changes.
            int dotsCount = (6 + ((int)currentTime)) % 6;
            if (savedDotsCount != dotsCount)
            {
                savedDotsCount = dotsCount;
                UpdateNotification(dotsCount);
            }
        }

        private void ResetInfo()
        {
            currentTime = 0;
            // A count of -1 can never be computed, so the next animated Update always redraws.
            // When animation is off, the dots stay empty after this reset.
            savedDotsCount = -1;

            UpdateNotification(0);
        }

        private void UpdateNotification(int dotsCount)
        {
            stringBuilder.Clear();
            stringBuilder.Append('.', dotsCount);
            dotsText.text = stringBuilder.ToString();
        }

        #endregion
    }
}
