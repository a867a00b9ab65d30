/*
 * Fog-of-war fader for particles that toggles renderer enabled flags instead of fading alpha. It
 * remembers each renderer's original enabled state and turns a renderer on only when the particle
 * is visible and that state was on. Visibility needs the object not to be hidden, to be friendly
 * or not faded, and to be seen by the camera. Camera status comes from a CameraSeeableController
 * subscription made in InitializeParticle and dropped in ReleaseParticle.
 */
using System;
using System.Collections.Generic;
using Core.Visual;
using Core.Visual.Particles;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Core.FogOfWar.Faders
{
    public class ParticleFogOfWarFader : BaseFogOfWarFader
    {
        private readonly Dictionary<Renderer, bool> renderersStates = new Dictionary<Renderer, bool>();
        private bool isVisible = true;
        private bool isVisibleByCamera;
        private ParticleObject particleObject;

        public Action OnChangeVisible { get; set; }
        
        public override void AddRenderers(IEnumerable<Renderer> renderers)
        {
            if (renderers == null)
                return;

            foreach (var ren in renderers)
            {
                // A renderer already known keeps its first recorded state, so adding it again does
                // not overwrite its original flag.
                if (renderersStates.ContainsKey(ren))
                    continue;

                renderersStates.Add(ren, ren.enabled);
                // A renderer added while the particle is invisible is disabled at once.
                ren.enabled = isVisible && ren.enabled;
            }
        }

        public override void AddRenderers(Transform transform)
        {
            AddRenderers(transform?.GetComponentsInChildren<Renderer>(true));
        }

        public void InitializeParticle(ParticleObject particle)
        {
            particleObject = particle;
            SubscribeCameraVisiblity();
        }

        public void ReleaseParticle()
        {
            UnsubscribeCameraVisiblity();
        }

        public override void Reset()
        {
            ResetRenders();
            base.Reset();
        }

        public override void ClearRenders()
        {
            ResetRenders();
            // Flags are restored before the renderers are forgotten, so none are left disabled.
            renderersStates.Clear();
        }

        public virtual bool IsVisible
        {
            get { return isVisible; }
            set
            {
                // The early return means OnChangeVisible fires only on a real change.
                if (isVisible == value)
                    return;

                isVisible = value;

                foreach (var item in renderersStates)
                {
                    item.Key.enabled = value && item.Value;
                }
                
                OnChangeVisible?.Invoke();
            }
        }

        protected void ResetRenders()
        {
            foreach (var item in renderersStates)
            {
                item.Key.enabled = item.Value;
            }
        }

        protected void SubscribeCameraVisiblity()
        {
            // Unsubscribing first keeps repeated InitializeParticle calls from stacking handlers.
            UnsubscribeCameraVisiblity();

            isVisibleByCamera = CameraSeeableController.IsSeeable(particleObject);
            
            CameraSeeableController.SubscribeOnSeeableStatus(particleObject, OnVisibilitySeeableChange);

            // Visibility is recomputed at once from the current camera status instead of waiting
            // for the next change.
            OnInerChange();
        }

        protected void UnsubscribeCameraVisiblity()
        {
            CameraSeeableController.UnsubscribeFromSeeableStatus(particleObject, OnVisibilitySeeableChange);
        }

        protected void OnVisibilitySeeableChange(bool newSeeable)
        {
            isVisibleByCamera = newSeeable;
            OnInerChange();
        }

        protected override void OnInerChange()
        {
            base.OnInerChange();

            // For example, an enemy particle in fog is hidden even when the camera sees it, while
            // a friendly one in fog stays visible.
            IsVisible = !Hide && (IsFriendlyUnit || !Fade) && isVisibleByCamera;
        }

        /// <summary>
        /// Shader effects and fill colours have no meaning for enabled-flag fading, so both hooks
        /// do nothing.
        /// </summary>
        protected override void OnChangeCurrentEffect(EffectOptionConfig.ShaderEffectInstance effectOption)
        { }

        protected override void OnChangeCurrentFillColor(UnityEngine.Color fillColor)
        { }
    }
}
