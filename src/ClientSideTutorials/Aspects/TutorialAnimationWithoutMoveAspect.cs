/*
 * Supplies the base animation aspect with a horizontal aiming direction, a rotation speed and a
 * vertical-animation flag, each read from the tutorial config. The direction starts as the owner's
 * heading flattened onto the ground plane. When a fire-control aspect exists and the config allows
 * rotating while idle, a yaw offset is applied: it eases back to zero while building, firing or
 * blocked from firing, and otherwise keeps sweeping between the configured angle limits.
 * AllAspectsStarted must run before CalculateDirection for the build-completion check to apply.
 */
using Core.GameLogic;
using Core.GameLogic.Aspects;
using Core.GameLogic.GameObjects;
using UnityEngine;
using Core.GameLogic.Aspects.BuildableObjects;

namespace ClientSideTutorials.Aspects
{
    public class TutorialAnimationWithoutMoveAspect : AnimationWithoutMoveAspect
    {
        TutorialAnimationWithoutMoveAspectConfig Config => GetConfig<TutorialAnimationWithoutMoveAspectConfig>();

        IBuildableObjectAspect buildableTowerAspect;

        protected override float RotationSpeed()
        {
            return Config.RotationSpeed;
        }

        protected override bool IsAnimateVertical()
        {
            return Config.IsAnimateVertical;
        }

        public override void AllAspectsStarted()
        {
            base.AllAspectsStarted();
            // Stays null when the owner has no buildable aspect, and the build-completion check
            // below is then skipped.
            buildableTowerAspect = Owner.GetActiveAspect<IBuildableObjectAspect>();
        }

        protected override Vector3 CalculateDirection()
        {
            var direction = Owner.GetDirectionSmart();
            // Dropping the vertical part keeps the yaw rotation applied below purely horizontal.
            direction.y = 0.0f;

            if (FireControlAspect != null && Config.RotateWhileNotShooting)
            {
                if (
                    (buildableTowerAspect != null && !buildableTowerAspect.IsFullyCreated) ||
                    FireControlAspect.IsFiring ||
                    !Config.RotateWhileNotShooting ||
                    (FireControlAspect.IsAbleFiringModificator != null && !FireControlAspect.IsAbleFiringModificator.CurrentValue))
                {
                    if (rotationAngle != 0)
                    {
                        // MoveTowards never overshoots zero; with speed 90 at 60 frames per second
                        // the angle shrinks by 1.5 degrees per frame.
                        rotationAngle = Mathf.MoveTowards(rotationAngle, 0.0f, Config.RotationSpeed * Time.deltaTime);
                    }
                }
                else
                {
                    // The upper limit (y) is passed while isAngleGrowing is set, otherwise the
                    // lower limit (x).
                    RotateAngle(isAngleGrowing ? Config.RotationAngles.y : Config.RotationAngles.x);
                }

                // The current rotationAngle is applied as a yaw offset about world up, whether it
                // was just eased or swept.
                direction = Quaternion.AngleAxis(rotationAngle, Vector3.up) * direction;
            }

            return direction;
        }
    }
}
