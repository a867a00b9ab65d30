/*
 * Feeds a 2D locomotion blend from the owner's actual displacement each LateUpdate. First the
 * visual root is turned to the movement or facing direction. Then the frame's displacement is
 * moved into the animator's local space, scaled by the target speed and smoothed, and written to
 * the velocity, magnitude and playback-speed parameters. Gun changes reported by the base class
 * swap the move set and may change the target speed. Teleports move the remembered position so the
 * jump is not read as motion.
 */
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Aspects.FireAspects;
using Core.PlayerGuns;
using Core.Visual.Animations;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.GameLogic.Aspects
{
    public class AnimationMove2DAspect : AnimationGunObserverAspect, IAnimationMoveAspect
    {
        /// <summary>
        /// Speed in units per second that maps to a blend value of 1. It keeps its last value when
        /// a set gives 0.01 or less.
        /// </summary>
        private float targetMovementSpeed = 4.0f;

        /// <summary>
        /// Smoothed walk velocity in the animator's local space, and the smoothing's own velocity.
        /// </summary>
        private Vector3 curentVelocity;
        private Vector3 velocityChange;

        private AnimationMove2DAspectConfig Config => GetConfig<AnimationMove2DAspectConfig>();

        public override void AllAspectsStarted()
        {
            base.AllAspectsStarted();
            ResetMoveParameters();

            var movableAspect = Owner.GetActiveAspect<IMovableAspect>();

            if (movableAspect != null)
            {
                movableAspect.OnTeleported += OnTeleported;
            }
        }

        public override void Release()
        {
            base.Release();

            var movableAspect = Owner.GetActiveAspect<IMovableAspect>();

            if (movableAspect != null)
            {
                movableAspect.OnTeleported -= OnTeleported;
            }
        }

        [UsedImplicitly]
        protected void LateUpdate()
        {
            UpdateMovement();
        }

        protected override void OnVisualChange()
        {
        }


        protected override void OnFirePhaseChanged(FirePhase newPhase)
        {
        }

        /// <summary>
        /// Receives the snatch type from the base class on start, on gun change and on every visual
        /// change.
        /// </summary>
        protected override void OnChangeGun(GunAnimationSnatchType snatchType)
        {
            var animationsSet = Config.GetMove2DAnimationsSet(snatchType);
            SetNewSet(animationsSet);
        }

        private void SetNewSet(AnimationMove2DAspectConfig.Move2DAnimationsSet animationsSet)
        {
            // Before the basic animator exists the set is dropped and the target speed stays as it
            // was.
            if (unitBasicAnimator == null) return;
            unitBasicAnimator.ReplaceMove2D(animationsSet, false, true);

            if (animationsSet.TargetMovementSpeed > 0.01f)
            {
                targetMovementSpeed = animationsSet.TargetMovementSpeed;
            }
        }

        private Vector3 GetDirection()
        {
            // Real movement direction is used only when configured and the mover is a
            // ClassicMovableAspect; otherwise the facing direction is used.
            if (Config.UseRealMovingDirection)
            {
                var mover = Owner.GetActiveAspect<IMovableAspect>() as ClassicMovableAspect;
                if (mover != null)
                {
                    return mover.RealMovementDirection;
                }
            }

            return Owner.GetActiveAspect<IFaceDirectionAspect>().FaceDirection;
        }

        private void UpdateMovement()
        {
            if (!animatorIsReady)
            {
                ResetMoveParameters();
                return;
            }

            Vector3 direction = GetDirection();
            direction.y = 0f;

            // A zero direction gives no usable forward vector, so the previous orientation is
            // kept.
            if (direction != Vector3.zero)
            {
                var point = Owner?.VisualRootTransform?.transform;
                if (point == null)
                {
                    // Without a visual root, the animator's parent is turned, or the animator
                    // itself if it has no parent.
                    point = (animator.transform.parent ?? animator.transform);
                }
                point.forward = direction;
            }

            // Paused or zero-length frames are skipped before the division below, and lastPosition
            // is not updated, so the next frame measures all movement since.
            if (Time.timeScale <= float.Epsilon || Time.deltaTime <= float.Epsilon) return;

            var currentWalkVelocity = transform.position - lastPosition;
            lastPosition = transform.position;
            currentWalkVelocity = animator.transform.InverseTransformVector(currentWalkVelocity);
            currentWalkVelocity.y = 0f;
            // 1 means moving at target speed: at 4 units/s and 0.02 s per frame, 0.08 units moved
            // gives 1.0.
            currentWalkVelocity /= targetMovementSpeed * Time.deltaTime;

            // Settles in about 0.2 s with no speed cap; velocityChange carries the smoothing state
            // between frames.
            curentVelocity = Vector3.SmoothDamp(curentVelocity, currentWalkVelocity, ref velocityChange, 0.2f, float.MaxValue, Time.deltaTime);

            var magnitude = curentVelocity.magnitude;

            animator.SetFloat(AnimationAspect.ANIMATOR_VELOCITY_X, Mathf.Clamp(curentVelocity.x, -1f, 1f));
            animator.SetFloat(AnimationAspect.ANIMATOR_VELOCITY_Z, Mathf.Clamp(curentVelocity.z, -1f, 1f));
            animator.SetFloat(AnimationAspect.ANIMATOR_VELOCITY_MAGNITUDE, Mathf.Clamp(magnitude, 0f, 1f));
            // Playback speed never drops below 1, so only speeds above target, up to 3x, play
            // faster.
            animator.SetFloat(AnimationAspect.ANIMATOR_MOVE_ANIM_SPEED, Mathf.Clamp(magnitude, 1f, 3f));
        }

        private void ResetMoveParameters()
        {
            lastPosition = transform.position;
            curentVelocity = velocityChange = Vector3.zero;
        }

        /// <summary>
        /// Only the position is moved; the smoothed velocity is kept.
        /// </summary>
        private void OnTeleported()
        {
            lastPosition = transform.position;
        }
    }
}
