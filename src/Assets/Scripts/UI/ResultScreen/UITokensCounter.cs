/*
 * Animates a "+N" token label on the result screen. Initialize binds the text and shows a starting
 * amount, AddValue arms a count-up over a duration, and the owner calls UpdateMe each frame until
 * it returns false.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ResultScreen
{
    public class UITokensCounter : MonoBehaviour
    {
        private Text tokensCountText;

        public void Initialize(Text tokensCountText, int initialTokensCount)
        {
            this.tokensCountText = tokensCountText;
            currentTokensCount = initialTokensCount;
            tokensCountText.text = "+" + initialTokensCount;
        }

        /// <summary>
        /// Restarts the animation so the label counts up from 0 to addedValue; the new value
        /// replaces the stored count instead of adding to it.
        /// </summary>
        public void AddValue(int addedValue, float duration)
        {
            currentAnimationProgress = 0;
            targetAnimationDuration = duration;
            currentTokensCount = addedValue;

            counterEnabled = true;
        }

        public bool UpdateMe()
        {
            if (!counterEnabled)
                return false;

            // With duration 2 and addedValue 50, one second of progress gives animValue 0.5, so
            // the label shows "+25".
            var animValue = Mathf.Clamp01(currentAnimationProgress / targetAnimationDuration);
            var valueStringToDisplay = ((int)(currentTokensCount * animValue)).ToString();

            if (tokensCountText != null && tokensCountText.text != valueStringToDisplay)
            {
                tokensCountText.text = "+" + valueStringToDisplay;
            }

            // The frame that reaches full progress still shows the final value and returns true,
            // so only the next call returns false.
            if (animValue >= 1)
                counterEnabled = false;

            // Unscaled time keeps the count running while Time.timeScale is zero. Progress is
            // added after drawing, so the first call shows "+0".
            currentAnimationProgress += Time.unscaledDeltaTime;

            return true;
        }

        private int currentTokensCount;
        private bool counterEnabled;
        private float targetAnimationDuration;
        private float currentAnimationProgress;
    }
}
