/*
 * Turns a unit with no locomotion toward the owner's aim direction each LateUpdate. While firing
 * is possible but not happening, it adds a sweep offset that swings between two configured angles;
 * otherwise the offset eases back to zero. When configured it also feeds the vertical part of the
 * aim to the animator. RotationSpeed and IsAnimateVertical are virtual, so subclasses can replace
 * the config values. The fire-control aspect is looked up after all aspects start; until then no
 * sweep is applied.
 */
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Aspects.FireAspects;
using Core.PlayerGuns;
using JetBrains.Annotations;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// Basic 1D rotation-based animation aspect
    /// </summary>
    public class AnimationWithoutMoveAspect : AnimationGunObserverAspect, IAnimationMoveAspect
    {
        /// <summary>
        /// Slerp rate per second: at 50 fps each frame moves 5 × 0.02 = 10% of the remaining angle
        /// toward the target.
        /// </summary>
        protected const float OCHISTKA_SOVESTI = 5f;

        protected float rotationAngle = 0f;

        protected bool isAngleGrowing = true;

        protected IFireControlAspect FireControlAspect { get; set; }
        private AnimationWithoutMoveAspectConfig Config => GetConfig<AnimationWithoutMoveAspectConfig>();

        #region All overrides

        protected override void OnVisualChange()
        {
            ClearCache();
            
            UpdateRotation();
        }

        protected override void OnChangeGun(GunAnimationSnatchType snatchType)
        {
        }

        protected override void OnFirePhaseChanged(FirePhase newPhase)
        {
        }

        public override void AllAspectsStarted()
        {
            base.AllAspectsStarted();

            FireControlAspect = Owner.GetActiveAspect<IFireControlAspect>();
        }

        #endregion

        #region Update

        [UsedImplicitly]
        protected void LateUpdate()
        {
            UpdateRotation();
        }

        #endregion

        protected void UpdateRotation()
        {
            // The animator field is hidden by this local. It is null-checked here, as in
            // AnimationTowerMoveAspect.
            var animator = base.animator?.transform ?? Owner?.VisualRootTransform?.transform;
            // When neither transform exists, nothing is turned and the vertical pose is not
            // updated either.
            if (animator == null) return;

            var direction = CalculateDirection();
            animator.forward = Vector3.Slerp(animator.forward, direction, OCHISTKA_SOVESTI * Time.deltaTime);

            UpdatePoseDirection();
        }

        protected virtual Vector3 CalculateDirection()
        {
            var baseDirection = Owner.GetDirectionSmart();
            baseDirection.y = 0;

            // Here the unit aims straight along the flattened owner direction; the current sweep
            // offset is ignored, not reset.
            if (FireControlAspect == null || !Config.RotateWhileNotShooting) return baseDirection;


            if (FireControlAspect.IsFiring || !Config.RotateWhileNotShooting ||
                FireControlAspect.IsAbleFiringModificator?.CurrentValue == false ||
                FireControlAspect.IsAbleRotationAndFiringModificator?.CurrentValue == false)
            {
                if (rotationAngle != 0.0f)
                {
                    // The return to zero reads Config.RotationSpeed directly, while the outward
                    // sweep in RotateAngle uses the overridable RotationSpeed().
                    rotationAngle = Mathf.MoveTowards(rotationAngle, 0.0f, Config.RotationSpeed * Time.deltaTime);
                }
            }
            else
            {
                //rotate angles
                RotateAngle(isAngleGrowing ? Config.RotationAngles.y : Config.RotationAngles.x);
            }

            // Positive angles turn clockwise seen from above: +Z rotated by 90 becomes +X.
            baseDirection = Quaternion.AngleAxis(rotationAngle, Vector3.up) * baseDirection;
            return baseDirection;
        }

        protected void RotateAngle(float destinationAngle)
        {
            rotationAngle = Mathf.MoveTowards(rotationAngle, destinationAngle, RotationSpeed() * Time.deltaTime);
            // Flipping within 0.1° of the limit makes the offset swing back and forth; limits
            // (-30, 30) at 60°/s take one second per swing.
            if (System.Math.Abs(rotationAngle - destinationAngle) < 0.1f)
            {
                isAngleGrowing = !isAngleGrowing;
            }
        }

        protected void UpdatePoseDirection()
        {
            if (!IsAnimateVertical() || !animatorIsReady) return;

            var direction = Owner.GetDirectionSmart().normalized;
            // Writes the y component of the normalized aim, from -1 down to 1 up, for the up/down
            // aiming pose.
            animator.SetFloat(AnimationAspect.ANIMATOR_ATTACK_UP_SHOTING, direction.y);
        }

        /// <summary>
        /// Sweep speed in degrees per second, taken from the config unless a subclass overrides it.
        /// </summary>
        protected virtual float RotationSpeed()
        {
            return Config.RotationSpeed;
        }

        protected virtual bool IsAnimateVertical()
        {
            return Config.IsAnimateVertical;
        }
    }
}
