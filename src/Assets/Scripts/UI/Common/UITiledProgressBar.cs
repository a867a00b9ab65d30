/*
 * Variant of UIProgressBar that shows a fraction as the width of the image rects rather than
 * fillAmount. The full width is progressWidth divided by the progress image's x scale, so a
 * scaled-up bar keeps the same overall size. The trailing changedValue image is optional here.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Common
{
    public class UITiledProgressBar : UIProgressBar
    {
        [SerializeField]
        protected float progressWidth;
        [SerializeField]
        protected float spriteWidth;

        protected override void SetProgressValue(float value)
        {
            float maxWidth = GetCurrentMaxProgressWidth();

            Vector2 sizeDelta = progressValue.rectTransform.sizeDelta;
            // For example, with progressWidth 200 and x scale 2, the maximum is 100; a value of
            // 0.25 gives width 25, which the scale shows as 50, a quarter of 200.
            sizeDelta.x = value * maxWidth;
            progressValue.rectTransform.sizeDelta = sizeDelta;
        }

        protected override void SetChangesValue(float value)
        {
            // With no trailing image, setting is skipped. GetChangesValue then returns the
            // progress value, so a hiding run ends at once.
            if (changedValue == null)
            {
                return;
            }
            float maxWidth = GetCurrentMaxProgressWidth();

            Vector2 sizeDelta = changedValue.rectTransform.sizeDelta;
            sizeDelta.x = value * maxWidth;
            changedValue.rectTransform.sizeDelta = sizeDelta;
        }

        protected override float GetChangesValue()
        {
            if (changedValue == null)
            {
                return GetProgressValue();
            }

            float maxWidth = GetCurrentMaxProgressWidth();
            return changedValue.rectTransform.sizeDelta.x / maxWidth;
        }

        protected override float GetProgressValue()
        {
            float maxWidth = GetCurrentMaxProgressWidth();
            return progressValue.rectTransform.sizeDelta.x / maxWidth;
        }

        private float GetCurrentMaxProgressWidth()
        {
            // level define tiled scalling
            float currentLevelNum = progressValue.rectTransform.localScale.x;
            return progressWidth / currentLevelNum;
        }
    }
}
