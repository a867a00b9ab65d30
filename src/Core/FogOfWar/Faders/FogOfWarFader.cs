/*
 * Fog-of-war fader that fades renderers through a shared FaderCache. On each Update the current
 * alpha moves toward a target taken from the base flags. Hide gives 0, Fade gives 0.4 for friendly
 * units and 0 otherwise, and anything else gives 0.7 when semi-transparent and 1 otherwise. The
 * effect alpha is the current effect's fade times its time-range factor, and fill colour and hue
 * shift are forwarded to the cache. Renderers must be added before the cache has anything to apply
 * values to.
 */
using Core.Visual.Particles;
using UnityHelpers;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Core.FogOfWar.Faders
{
    public class FogOfWarFader : BaseFogOfWarFader
    {
        private const float EFFECT_STEP = 1;
        private const float FADE_SPEED = 2.0f;
        private const float SEMI_TRANSPARENT_VALUE = 0.7f;
        private const float ALLY_TEAM_MIN_TRANSPARENT_VALUE = 0.4f;

        private readonly FaderCache Cache = new FaderCache();

        private float MaxAlpha => SemiTransparent ? SEMI_TRANSPARENT_VALUE : 1f;
        private float MinAlpha => IsFriendlyUnit ? ALLY_TEAM_MIN_TRANSPARENT_VALUE : 0f;
        private float TargetAlpha => Hide ? 0f : (Fade ? MinAlpha : MaxAlpha);
        private bool NeedUpdateAlpha => Math.Abs(Cache.CurrentAlpha - TargetAlpha) > 0.01f;

        public override Vector3 HueShift
        {
            get => base.HueShift;
            set
            {
                Cache.HueShift = value;
                base.HueShift = value;
            }
        }

        public override void Update(bool instant = false)
        {
            UpdateEffectsAlpha();

            // Hide forces an instant change, so hidden objects drop to zero in a single frame
            // instead of fading.
            UpdateAlpha(instant || Hide);

            base.Update(instant || Hide);
        }

        public override void AddRenderers(IEnumerable<Renderer> renderers)
        {
            if (renderers == null)
                return;

            Cache.ValidateCache();

            IterateRenderers(renderers);
        }

        public override void AddRenderers(Transform transform)
        {
            if (transform == null)
                return;

            Cache.ValidateCache();

            IterateRenderers(transform.GetComponentsInChildren<Renderer>(true));
        }

        public override void Reset()
        {
            // Alpha is set back to fully opaque before the cache resets, so the cache restarts
            // from a visible state.
            Cache.CurrentAlpha = 1f;
            Cache.ResetCache();

            base.Reset();
        }

        public override void ClearRenders()
        {
            Cache.ClearCache();
        }

        protected override void OnChangeCurrentEffect(EffectOptionConfig.ShaderEffectInstance effectOption)
        {
            if (effectOption == null)
            {
                // Effect alpha is zeroed before the active effect is cleared, so no leftover
                // effect strength stays on the renderers.
                Cache.CurrentEffectAlpha = 0;
                Cache.SetActiveEffect(null);
                return;
            }

            Cache.SetActiveEffect(effectOption);
            UpdateEffectsAlpha();
        }

        protected override void OnChangeCurrentFillColor(UnityEngine.Color fillColor)
        {
            if (!Cache.CurrentFillColor.Equals(fillColor))
                Cache.CurrentFillColor = fillColor;
        }

        private void UpdateAlpha(bool instant = false)
        {
            if (!NeedUpdateAlpha)
                return;

            // The step is FADE_SPEED per second. At 60 fps a fade from 1 to 0 moves by about 0.033
            // per frame and takes about 0.5 s.
            float newAlpha = instant ? TargetAlpha : Mathf.MoveTowards(Cache.CurrentAlpha, TargetAlpha, Time.deltaTime * FADE_SPEED);

            // Values within 0.01 snap to the target, which matches the NeedUpdateAlpha threshold,
            // so updates stop once the target is reached.
            if (Math.Abs(newAlpha - TargetAlpha) <= 0.01f)
                newAlpha = TargetAlpha;

            Cache.CurrentAlpha = newAlpha;
        }

        private void IterateRenderers(IEnumerable<Renderer> renderers)
        {
            foreach (var ren in renderers)
            {
                Cache.AddRenToCash(ren);
            }
        }

        private void UpdateEffectsAlpha()
        {
            if (CurrentEffect != null)
                SetEffectAlpha(CurrentEffect.Config.EffectFade * CurrentEffect.GetTimeRangeFadeFactor());
            else
                SetEffectAlpha(0f);
        }

        private void SetEffectAlpha(float newAlpha)
        {
            // Changes of 0.01 or less are ignored, which avoids rewriting the cache every frame
            // for tiny differences.
            if (Math.Abs(Cache.CurrentEffectAlpha - newAlpha) > 0.01f)
            {
                Cache.CurrentEffectAlpha = newAlpha;
            }
        }
    }
}
