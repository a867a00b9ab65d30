/*
 * Animates a turret-like unit that stays in place. Each LateUpdate the animator, or else the
 * visual root, is slerped toward the owner's aim direction, plus a sweep angle that swings between
 * two configured limits while the unit may fire but is not firing. Activity follows the
 * fire-control aspect's two permission modifiers and is written as 0 or 1 to the Z velocity and
 * magnitude parameters. On start it loads the default move set and keeps the fire-control aspect
 * for later frames. Gun and fire-phase events are ignored, while a visual change clears the cache
 * and re-aims at once.
 */
using System;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Aspects.FireAspects;
using Core.PlayerGuns;
using JetBrains.Annotations;
using Core.GameLogic.GameObjects;
using Core.Visual.Animations;
using UnityEngine;

namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// Basic 1D rotation-based animation aspect
    /// </summary>
    public class AnimationTowerMoveAspect : AnimationGunObserverAspect, IAnimationMoveAspect
    {
        /// <summary>
        /// Slerp rate per second. At 60 fps the factor is about 5 × 0.0167 ≈ 0.083, so each frame
        /// closes roughly 8% of the remaining angle.
        /// </summary>
        protected const float OCHISTKA_SOVESTI = 5f;

        /// <summary>
        /// Current sweep offset in degrees around the vertical axis; isAngleGrowing selects which
        /// limit it heads for next.
        /// </summary>
        protected float rotationAngle = 0f;
        protected bool isAngleGrowing = true;

        protected IFireControlAspect FireControlAspect { get; set; }
        private AnimationTowerMoveAspectConfig Config => GetConfig<AnimationTowerMoveAspectConfig>();

        private bool isActive = false;

        protected bool IsActive
        {
            get => isActive;
            // UpdateActivity assigns this every frame, so both parameters are rewritten even when
            // the value is unchanged.
            set
            {
                isActive = value;

                if (isActive)
                {
                    animator.SetFloat(AnimationAspect.ANIMATOR_VELOCITY_Z, 1.0f);
                    animator.SetFloat(AnimationAspect.ANIMATOR_VELOCITY_MAGNITUDE, 1.0f);
                }
                else
                {
                    animator.SetFloat(AnimationAspect.ANIMATOR_VELOCITY_Z, 0.0f);
                    animator.SetFloat(AnimationAspect.ANIMATOR_VELOCITY_MAGNITUDE, 0.0f);
                }
            }
        }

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

            SetAnimations();
            // Starts idle; UpdateActivity turns it on once firing and rotation are both allowed.
            IsActive = false;
        }

        #endregion

        #region Update

        [UsedImplicitly]
        protected void LateUpdate()
        {
            UpdateRotation();
            UpdateActivity();
        }

        #endregion

        protected void SetAnimations()
        {
            unitBasicAnimator.ReplaceMove2D(Config.DefaultAnimationSet, false, true);
            
            // Playback speed is set to 1 here and not changed afterwards.
            animator.SetFloat(AnimationAspect.ANIMATOR_MOVE_ANIM_SPEED, 1.0f);
        }

        protected void UpdateActivity()
        {
            if (FireControlAspect == null) return;
            IsActive = FireControlAspect.IsAbleFiringModificator.CurrentValue && FireControlAspect.IsAbleRotationAndFiringModificator.CurrentValue;
        }

        protected void UpdateRotation()
        {
            // The animator's transform comes first; the visual root is turned only when there is
            // no animator.
            var point =  animator?.transform
                         ?? Owner?.VisualRootTransform?.transform;
            
            var direction = CalculateDirection();
            if (point != null)
            {
                point.forward = Vector3.Slerp(point.forward, direction, OCHISTKA_SOVESTI * Time.deltaTime);
            }

            UpdateUpPoseDirection();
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
                // While firing or not allowed to act, the sweep eases back to 0 at RotationSpeed
                // degrees per second.
                if (rotationAngle != 0.0f)
                {
                    rotationAngle = Mathf.MoveTowards(rotationAngle, 0.0f, Config.RotationSpeed * Time.deltaTime);
                }
            }
            else
            {
                //rotate angles
                RotateAngle(isAngleGrowing ? Config.RotationAngles.y : Config.RotationAngles.x);
            }

            // Example: base direction +Z with rotationAngle 30 gives (sin 30, 0, cos 30), turned
            // clockwise seen from above toward +X.
            baseDirection = Quaternion.AngleAxis(rotationAngle, Vector3.up) * baseDirection;
            return baseDirection;
        }

        protected void RotateAngle(float destinationAngle)
        {
            rotationAngle = Mathf.MoveTowards(rotationAngle, destinationAngle, Config.RotationSpeed * Time.deltaTime);
            // Within 0.1° of the limit the target flips, so with RotationAngles (-45, 45) the
            // offset swings back and forth between them.
            if (Math.Abs(rotationAngle - destinationAngle) < 0.1f)
            {
                isAngleGrowing = !isAngleGrowing;
            }
        }

        protected void UpdateUpPoseDirection()
        {
            if (!Config.IsAnimateVertical || !animatorIsReady) return;

            // The y part of the normalized aim runs from -1 straight down to 1 straight up.
            var direction = Owner.GetDirectionSmart().normalized;
            animator.SetFloat(AnimationAspect.ANIMATOR_ATTACK_UP_SHOTING, direction.y);
        }
    }
}
