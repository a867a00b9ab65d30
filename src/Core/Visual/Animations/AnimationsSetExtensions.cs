/*
 * Extension methods that start and stop a unit's "special" animation on a UnitBasicAnimator.
 * Starting hands the set to ReplaceSpecial, writes one Animator bool per clip the set has, then
 * fires the play trigger. Stopping fires the stop trigger.
 */
using Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.Visual.Animations
{
    public static class AnimationsSetExtensions
    {
        public static void PlaySpecialAnimationSet(this UnitBasicAnimator unitAnimator, Animations.SimpleAnimationsSet animationsSet)
        {
            if (unitAnimator == null || unitAnimator.Animator == null)
                return;
            
            unitAnimator.ReplaceSpecial(animationsSet);

            var animator = unitAnimator.Animator;
            // Each flag is true only when the set has that clip, so the Animator can skip the
            // start or end phase. A set with only a loop clip sets false, true, false.
            animator.SetBool(AnimationAspect.ANIMATOR_SPECIAL_START, animationsSet.HasStart);
            animator.SetBool(AnimationAspect.ANIMATOR_SPECIAL_LOOP, animationsSet.HasLoop);
            animator.SetBool(AnimationAspect.ANIMATOR_SPECIAL_END, animationsSet.HasEnd);

            // An empty set still updates the clips and flags, but it never fires the play trigger.
            if (animationsSet.HasSomeAnimation)
            {
                // Clearing a pending stop trigger keeps a stop queued earlier from ending the new
                // play straight away.
                animator.ResetTrigger(AnimationAspect.ANIMATOR_SPECIAL_STOP);
                animator.SetTrigger(AnimationAspect.ANIMATOR_SPECIAL_PLAY);
            }
        }
        
        public static void StopSpecialAnimationSet(this UnitBasicAnimator unitAnimator)
        {
            if (unitAnimator == null || unitAnimator.Animator == null)
                return;
            
            var animator = unitAnimator.Animator;
            // This mirrors the play path: a play trigger that has not yet been consumed is
            // cleared, so it cannot restart the animation after the stop.
            animator.ResetTrigger(AnimationAspect.ANIMATOR_SPECIAL_PLAY);
            animator.SetTrigger(AnimationAspect.ANIMATOR_SPECIAL_STOP);
        }
    }
}
