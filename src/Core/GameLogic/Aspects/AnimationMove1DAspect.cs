/*
 * Drives a one-dimensional move blend from how far the transform moved since the previous frame.
 * Start and the not-ready branch reset the remembered position. Each Update turns the animator to
 * the face direction, measures the distance moved, scales it by the default set's modifier and
 * writes it to the velocity-X and magnitude parameters.
 */
using Core.GameLogic.Aspects.Configs;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// Basic 1D VERY BASIC implementation of AnimationAspect. 
    /// YOU NEED TO CONFIGURE STUFF FOR YOURSELF!!!
    /// </summary>
    public class AnimationMove1DAspect : AnimationAspect, IAnimationMoveAspect
    {
        private float walkedDistance;

        private float speedValue;

        private AnimationMove1DAspectConfig Config => GetConfig<AnimationMove1DAspectConfig>();

        [UsedImplicitly]
        protected void Start()
        {
            ResetMoveParameters();
        }

        [UsedImplicitly]
        protected void Update()
        {
            UpdateMovement();
        }

        private void SetNewGun()
        {
            Debug.LogErrorVisuals("Impliment meee");
        }

        private void UpdateMovement()
        {
            Debug.LogErrorVisuals("Move 1D not completed! Call the progerssss");

            if (!animatorIsReady)
            {
                // Resetting while the animator is not ready stops the first ready frame from
                // counting movement made in the meantime.
                ResetMoveParameters();
                return;
            }

            animator.transform.forward = Owner.GetActiveAspect<IFaceDirectionAspect>().FaceDirection;

            walkedDistance = MathHelper.Distance(transform.position, lastPosition);
            lastPosition = transform.position;
            // Distance is per frame and not divided by deltaTime. For example, 0.05 units moved
            // with a modifier of 20 gives a speed value of 1.0.
            speedValue = walkedDistance * Config.DefaultAnimationSet.MovementSpeedModificator;

            // The same value is clamped to VelocitySpeed for X and to AnimationSpeed for
            // magnitude, each as (min in x, max in y).
            animator.SetFloat(AnimationAspect.ANIMATOR_VELOCITY_X, Mathf.Clamp(speedValue, Config.DefaultAnimationSet.VelocitySpeed.x, Config.DefaultAnimationSet.VelocitySpeed.y));
            animator.SetFloat(AnimationAspect.ANIMATOR_VELOCITY_MAGNITUDE, Mathf.Clamp(speedValue, Config.DefaultAnimationSet.AnimationSpeed.x, Config.DefaultAnimationSet.AnimationSpeed.y));
        }

        private void ResetMoveParameters()
        {
            lastPosition = transform.position;
            walkedDistance = 0f;
        }
    }
}
