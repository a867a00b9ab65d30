/*
 * Plays special, non-locomotion animation sets on the owner, either on direct request or when
 * affectors carrying an animation config are added or removed. It remembers the last set it
 * started. Later stop requests use it to tell whether anything stoppable is running and whether it
 * is the set being stopped. StartAspect subscribes to the affector-receiving aspect's events, and
 * Release unsubscribes and forgets the current set.
 */
using Core.GameLogic.GameObjects;
using Core.Visual.Animations;
using Core.Visual.Particles;
using UnityEngine;

namespace Core.GameLogic.Aspects
{
    public class AnimationSpecialAspect : AnimationAspect, IAnimationSpecialAspect
    {
        /// <summary>
        /// Last set started; reset to default whenever a stop goes through.
        /// </summary>
        private SimpleAnimationsSet currentAnimationsSet;

        public override void StartAspect()
        {
            base.StartAspect();

            var receiveAffectorsAspect = Owner.GetActiveAspect<IReceiveAffectorAspect>();
            if (receiveAffectorsAspect != null)
            {
                receiveAffectorsAspect.OnAddAffector += OnAddAffector;
                receiveAffectorsAspect.OnRemoveAffector += OnRemoveAffector;
            }

            currentAnimationsSet = default(SimpleAnimationsSet);
        }

        public override void Release()
        {
            base.Release();

            var receiveAffectorsAspect = Owner.GetActiveAspect<IReceiveAffectorAspect>();
            if (receiveAffectorsAspect != null)
            {
                receiveAffectorsAspect.OnAddAffector -= OnAddAffector;
                receiveAffectorsAspect.OnRemoveAffector -= OnRemoveAffector;
            }

            currentAnimationsSet = default(SimpleAnimationsSet);
        }

        #region Basic commands

        /// <summary>
        /// Replaces any set already playing without stopping it first.
        /// </summary>
        public void PlaySpecialAnimation(SimpleAnimationsSet animationsSet)
        {
            currentAnimationsSet = animationsSet;
            unitBasicAnimator.PlaySpecialAnimationSet(animationsSet);
        }

        public void StopSpecialAnimation()
        {
            // A stop is skipped unless the current set has a loop or an end part.
            if (!currentAnimationsSet.HasLoop && !currentAnimationsSet.HasEnd) return;
            BreakSpecialAnimation();
        }

        /// <inheritdoc />
        public void StopSpecialAnimation(SimpleAnimationsSet animationsSet)
        {
            if (!currentAnimationsSet.HasLoop && !currentAnimationsSet.HasEnd) return;
            // Then goes on only if the current set equals the given one.
            BreakSpecialAnimation(animationsSet);
        }

        /// <summary>
        /// Stops whatever is playing, with no checks.
        /// </summary>
        public void BreakSpecialAnimation()
        {
            unitBasicAnimator.StopSpecialAnimationSet();
            currentAnimationsSet = default(SimpleAnimationsSet);
        }

        /// <inheritdoc />
        public void BreakSpecialAnimation(SimpleAnimationsSet animationsSet)
        {
            // Ignores the request when another set has replaced this one since, so removing an old
            // affector does not cut a newer animation.
            if (!currentAnimationsSet.Equal(animationsSet)) return;

            unitBasicAnimator.StopSpecialAnimationSet();
            currentAnimationsSet = default(SimpleAnimationsSet);
        }

        #endregion

        #region Affectors

        private void OnAddAffector(IAffector affector)
        {
            var affectorConfig = affector.Config;
            var animSetCfg = GetAnimSetConfig(affectorConfig);

            if ((bool) animSetCfg)
            {
                PlaySpecialAnimation(animSetCfg.AnimationsSet);
            }
        }

        private void OnRemoveAffector(IAffector affector)
        {
            var affectorConfig = affector.Config;
            var animSetCfg = GetAnimSetConfig(affectorConfig);

            if ((bool) animSetCfg)
            {
                // Uses the matching stop, so only the animation this affector started is stopped.
                StopSpecialAnimation(animSetCfg.AnimationsSet);
            }
        }

        private SimpleAnimationsSetConfig GetAnimSetConfig(AffectorConfig affectorConfig)
        {
            if (!(bool) affectorConfig || affectorConfig.AnimationConfig == null) return null;
            // The owner may replace the affector's animation config with an override; the result
            // is what plays.
            return Owner.GetOverrideForObject<SimpleAnimationsSetConfig>(affectorConfig.AnimationConfig);
        }

        #endregion

        private void UpdateState()
        {
        }
    }
}
