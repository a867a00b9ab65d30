/*
 * Health bar built on UITiledProgressBar. Whenever the maximum changes, it picks a tile sprite
 * from the sprites table and rescales the progress and change images. SetValue raises the maximum
 * to the value when needed before passing both to the base.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.CaptureAspects;
using Core.GameLogic.GameObjects;
using System;
using UnityEngine;
using Assets.Scripts.UI.Common;

namespace Assets.Scripts.UI.Healthbars
{
    public class UIHealthBar : UITiledProgressBar
    {
        [SerializeField] private TiledSpriteSettings[] sprites;

        private float previousMaxValue = 0;

        public void Initialize(float value)
        {
            SelectSpriteForValueAndUpdateScale(value, true);
            SetProgressValue(0);
            SetChangesValue(0);
        }
        private void UpdateScale(float value, float countPerSprite)
        {
            // Scale is progressWidth over the width of value/countPerSprite tiles. A max of 300 at
            // 100 per tile and width 10 gives 30, so the scale is progressWidth/30.
            float countPerSpriteMultiplier = value / countPerSprite;
            float width = spriteWidth * countPerSpriteMultiplier;
            float scaleMultiplier = progressWidth / width;
            progressValue.transform.localScale = new Vector3(scaleMultiplier, 1f, 1f);
            if (changedValue != null)
                changedValue.transform.localScale = new Vector3(scaleMultiplier, 1f, 1f);
        }

        public override void SetValue(float value, float maxValue, bool force = false)
        {
            if (value > maxValue)
                maxValue = value;
            SelectSpriteForValueAndUpdateScale(maxValue, force);
            base.SetValue(value, maxValue, force);
        }
        private void SelectSpriteForValueAndUpdateScale(float value, bool force = false)
        {
            // Skipped unless the maximum changed or force is set; Initialize always forces.
            if (Math.Abs(previousMaxValue - value) < Mathf.Epsilon && !force)
                return;
            bool spriteSelected = false;
            // Scans from the end, so with sprites sorted by ascending Value the pick is the
            // largest Value strictly below the maximum. With thresholds 100 and 500, a max of 300
            // picks the 100 entry.
            for (int i = sprites.Length - 1; i >= 0; i--)
            {
                if (value > sprites[i].Value)
                {
                    spriteWidth = sprites[i].Width;
                    UpdateScale(value, sprites[i].Value);
                    progressValue.sprite = sprites[i].Sprite;
                    previousMaxValue = value;
                    spriteSelected = true;
                    break;
                }
            }
            if (!spriteSelected) // кровь слишком маленькая, кладём спрайт на самый маленький и масштабируем
            {
                previousMaxValue = value;
                spriteWidth = sprites[0].Width;
                UpdateScale(value, sprites[0].Value);
                progressValue.sprite = sprites[0].Sprite;
            }
        }
    }
}
