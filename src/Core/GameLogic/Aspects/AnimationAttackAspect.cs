/*
 * Plays a unit's attack animations in response to gun changes and fire phases. A gun change loads
 * the matching AttackAnimationsSet into the UnitBasicAnimator, records which start, loop, end and
 * pose clips the set has, and weights either the additive or the override attack layer. Fire
 * phases then drive Animator bools and triggers: looping sets run from StartFire to StopFire,
 * while start-only sets play once per StartAttack. The AttackPose bool is set at once but cleared
 * only by a coroutine that waits a minimum time and for the additive layer to reach an
 * Empty-tagged state. Meanwhile, Update feeds the vertical aim into the pose each frame.
 */
namespace Core.GameLogic.Aspects
{
    using Core.GameLogic.Aspects.Configs;
    using Core.GameLogic.Aspects.FireAspects;
    using Core.PlayerGuns;
    using Core.Visual.Animations;
    using System.Collections;
    using UnityEngine;
    using Debug = Core.Debug;

    public class AnimationAttackAspect : AnimationGunObserverAspect, IAnimationAttackAspect
    {
        /// <summary>
        /// These flags are copied from the current set in SetNewSet. They stay false, so no attack
        /// animation starts, until a set has been applied.
        /// </summary>
        private bool startClip = false;
        private bool loopClip = false;
        private bool endClip = false;
        private bool hasPoseClip = false;

        /// <summary>
        /// Per-set state passed to UnitBasicAnimator.SetNextAttack on each non-looping attack.
        /// </summary>
        private AttackAnimationsSet.AttackAnimationsSetState setState;

        /// <summary>
        /// Null means the index has not been looked up yet; a value of -1 from GetLayerIndex means
        /// the layer is absent.
        /// </summary>
        private int? additiveLayerIndex = null;
        private int? overrideLayerIndex = null;
        /// <summary>
        /// Handle of the running pose-clearing coroutine. It is kept so a new StartFire can cancel
        /// it, and so only one such coroutine runs at a time.
        /// </summary>
        private Coroutine delayedPoseDisablingCoroutine = null;
        /// <summary>
        /// Time.time of the last pose enable, used to keep the pose on for at least
        /// ATTACK_TRANSITION_WAIT_TIME.
        /// </summary>
        private float inPoseEnterTime;

        private AnimationAttackAspectConfig Config { get { return GetConfig<AnimationAttackAspectConfig>(); } }
        private int AdditiveLayerIndex
        {
            get
            {
                // When the animator is missing, the null-conditional leaves the field null. The
                // lookup is then retried on the next read, and -1 is returned meanwhile.
                if (!additiveLayerIndex.HasValue)
                {
                    additiveLayerIndex = animator?.GetLayerIndex(ATTACK_LAYER_ADDITIVE_NAME);
                }
                if (additiveLayerIndex.HasValue)
                {
                    return additiveLayerIndex.Value;
                }
                return -1;
            }
        }

        private int OverrideLayerIndex
        {
            get
            {
                if (!overrideLayerIndex.HasValue)
                {
                    overrideLayerIndex = animator?.GetLayerIndex(ATTACK_LAYER_OVERRIDE_NAME);
                }
                if (overrideLayerIndex.HasValue)
                {
                    return overrideLayerIndex.Value;
                }
                return -1;
            }
        }

        #region BaseAspect

        protected virtual void Update()
        {
            UpdatePoseDirection();
        }

        #endregion

        #region AnimationGunObserverAspect

        protected override void OnVisualChange()
        {

        }

        /// <summary>
        /// The config picks the set by the gun's snatch type.
        /// </summary>
        protected override void OnChangeGun(GunAnimationSnatchType snatchType)
        {
            SetNewSet(Config.GetAnimationsSet(snatchType));
        }

        #endregion

        private void SetNewSet(AttackAnimationsSet animationsSet)
        {
            // Without a UnitBasicAnimator the whole switch is skipped, so the clip flags and layer
            // weights from the previous gun remain.
            if (unitBasicAnimator == null)
            {
                return;
            }

            unitBasicAnimator.ReplaceAttack(animationsSet);
            setState = animationsSet.GetNewState();

            startClip = animationsSet.HasStart;
            loopClip = animationsSet.HasLoop;
            endClip = animationsSet.HasEnd;
            hasPoseClip = animationsSet.HasPose;

            // The flags are already updated at this point. A missing Animator therefore still
            // changes which phases start animations; only the layer weights are skipped.
            if (animator == null)
            {
                Debug.LogErrorVisuals("Не получается взять аниматор в AnimationAttackAspect-е. object: " + name + " ");
                return;
            }

            // Если маска, использовать как аддитив, иначе - как оверрайд.
            animator.SetLayerWeight(AdditiveLayerIndex, animationsSet.AnimationMixType == AttackAnimationMixType.Additive ? 1 : 0);
            // For the Additive and Override mix types exactly one layer gets weight 1; for any
            // other type both layers end at 0.
            animator.SetLayerWeight(OverrideLayerIndex, animationsSet.AnimationMixType == AttackAnimationMixType.Override ? 1 : 0);
        }

        protected override void OnFirePhaseChanged(FirePhase newPhase)
        {
            switch (newPhase)
            {
                // A looping set starts on StartFire and keeps playing until StopFire. The pose is
                // raised whatever the clip type.
                case FirePhase.StartFire:
                    if (loopClip)
                    {
                        StartAnim();
                    }
                    InPose = true;
                    break;
                case FirePhase.StopFire:
                    if (loopClip)
                    {
                        StopAnim();
                    }
                    // Clearing the pose goes through the InPose setter, which defers it to a
                    // coroutine.
                    InPose = false;
                    break;
                // Non-looping sets with a start clip replay once per attack. SetNextAttack is
                // called first, so the UnitBasicAnimator has this set's state before the play
                // trigger fires.
                case FirePhase.StartAttack:
                    if (startClip && !loopClip)
                    {
                        unitBasicAnimator.SetNextAttack(setState);
                        StartAnim();
                    }
                    break;
            }
        }

        private void StartAnim()
        {
            // These bools tell the controller which of the start, loop and end segments this set
            // has.
            animator.SetBool(ANIMATOR_ATTACK_START, startClip);
            animator.SetBool(ANIMATOR_ATTACK_LOOP, loopClip);
            animator.SetBool(ANIMATOR_ATTACK_END, endClip);

            // The stop trigger is reset before play, so a stop left over from an earlier StopFire
            // cannot end the new attack at once. A set with no clips triggers nothing.
            if (startClip || loopClip || endClip)
            {
                animator.ResetTrigger(ANIMATOR_ATTACK_STOP);
                animator.SetTrigger(ANIMATOR_ATTACK_PLAY);
            }
        }

        private void StopAnim()
        {
            // Mirror of StartAnim: a pending play trigger is cleared so it cannot restart the
            // attack after the stop.
            animator?.ResetTrigger(ANIMATOR_ATTACK_PLAY);
            animator?.SetTrigger(ANIMATOR_ATTACK_STOP);
        }

        private bool InPose
        {
            get
            {
                // A missing Animator is logged and counts as not in pose.
                if (animator == null)
                {
                    Debug.LogError("Animator are null! It's necessary to fix it! object config: " + Owner?.GameObjectConfig?.name);
                    return false;
                }
                return animator.GetBool(ANIMATOR_ATTACK_POSE);
            }
            set
            {
                // Enabling cancels any pending disable, so a quick StopFire then StartFire keeps
                // the pose on. Disabling starts the coroutine only if none is already running.
                if (value)
                {
                    animator.SetBool(ANIMATOR_ATTACK_POSE, true);
                    inPoseEnterTime = Time.time;
                    if (delayedPoseDisablingCoroutine != null)
                    {
                        StopCoroutine(delayedPoseDisablingCoroutine);
                        delayedPoseDisablingCoroutine = null;
                    }
                }
                else
                {
                    if (delayedPoseDisablingCoroutine == null)
                    {
                        delayedPoseDisablingCoroutine = StartCoroutine(DelayedPoseDisabling());
                    }
                }
            }
        }

        /// <summary>
        /// Example: pose enabled at Time.time 10.00 and cleared at 10.05 gives 0.15 - 0.05 = 0.10 s
        /// of waiting; after 0.15 s or more there is no wait. The coroutine then polls once per
        /// frame until the additive layer's current state carries the Empty tag. If the Animator
        /// disappears, the loop ends without clearing the bool; the handle is reset either way.
        /// </summary>
        protected IEnumerator DelayedPoseDisabling()
        {
            float timeLeftBeforeSwitchOff = ATTACK_TRANSITION_WAIT_TIME - (Time.time - inPoseEnterTime);
            if (timeLeftBeforeSwitchOff > 0)
            {
                yield return new WaitForSeconds(timeLeftBeforeSwitchOff);
            }
            while (animator != null)
            {
                if (animator.GetCurrentAnimatorStateInfo(AdditiveLayerIndex).IsTag(EMPTY_LAYER_TAG))
                {
                    // tell animator about false
                    animator?.SetBool(ANIMATOR_ATTACK_POSE, false);
                    break;
                }
                yield return null;
            }
            delayedPoseDisablingCoroutine = null;
        }

        protected void UpdatePoseDirection()
        {
            // Если у данного бойца нет спец анимации, то не производим никаих действий
            if (!hasPoseClip)
            {
                return;
            }

            // Outside the pose, the up-shooting parameter is held at 0.
            if (!InPose)
            {
                animator?.SetFloat(ANIMATOR_ATTACK_UP_SHOTING, 0);
                return;
            }

            var faceDirectionAspect = Owner?.GetActiveAspect<IFaceDirectionAspect>();

            if (faceDirectionAspect == null)
            {
                return;
            }

            // Only y of the normalized face direction is used, so the value lies in -1..1. For
            // example, a direction of (0, 1, 1) gives about 0.707.
            var faceDirection = faceDirectionAspect.FaceDirection.normalized;
            animator?.SetFloat(ANIMATOR_ATTACK_UP_SHOTING, faceDirection.y);
        }
    }
}
