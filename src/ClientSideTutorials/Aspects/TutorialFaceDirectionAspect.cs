/*
 * Each frame, turns the owner's facing direction a little toward a goal direction picked by
 * priority. The goal is the firing direction while firing, then the assist target while a grenade
 * is being thrown, then the movement direction while moving, and otherwise a direction forced
 * through SetFaceDirection. The other aspects are looked up in AllAspectsStarted. Without a
 * TutorialFireControlAspect, Update only sets the default facing and turns no further.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.FireAspects;
using UnityEngine;
using ClientSideTutorials.Scripts.Tutorial.Elements;

namespace ClientSideTutorials.Aspects
{
    public class TutorialFaceDirectionAspect : BaseAspect, IFaceDirectionAspect
    {
        private TutorialFaceDirectionAspectConfig Config => GetConfig<TutorialFaceDirectionAspectConfig>();

        private IMovableAspect MovableAspect { get; set; }
        private TutorialFireControlAspect FiringAspect { get; set; }
        public Vector3 FaceDirection { get; private set; }

        private Vector3 ForceDirection { get; set; }

        private bool forceMove;

        private TutorialCastSkillAspect tutorialCastSkillAspect;
        public override void AllAspectsStarted()
        {
            MovableAspect = Owner.GetActiveAspect<IMovableAspect>();
            // The as cast yields null when the fire control aspect is of another type, which makes
            // Update stop right after the default facing.
            FiringAspect = Owner.GetActiveAspect<IFireControlAspect>() as TutorialFireControlAspect;
            tutorialCastSkillAspect = Owner.GetActiveAspect<ICastSkillsAspect>() as TutorialCastSkillAspect;
        }

        private void Update()
        {
            // Default Facing Direction
            if (FaceDirection == Vector3.zero)
            {
                // Replaces a zero vector with +Z so the lerp always starts from a real direction.
                FaceDirection = new Vector3(0f, 0f, 1);
            }

            if (FiringAspect == null)
            {
                return;
            }

            if (FiringAspect.IsFiring)
            {
                RotateFaceDirection(FiringAspect.FiringDirection);
                return;
            }

            if (tutorialCastSkillAspect != null && tutorialCastSkillAspect.IsThrowGrenade)
            {
                // If the control handler has no target, the grenade case falls through to movement
                // or the forced direction.
                var assistTarget = TutorialControlHandler.Instance.GetTarget();
                if (assistTarget != null)
                {
                    var direction = MathHelper.CalculateTargetFireDirection(Owner, assistTarget, true);
                    RotateFaceDirection(direction);
                    return;
                }
            }

            if (MovableAspect != null && MovableAspect.IsMoving)
            {
                RotateFaceDirection(MovableAspect.MovementDirection);
            }
            else if (forceMove)
            {
                RotateFaceDirection(ForceDirection);
            }
        }

        /// <summary>
        /// A zero destination is ignored, so the facing keeps its last value instead of collapsing.
        /// </summary>
        private void RotateFaceDirection(Vector3 destinationDirection)
        {
            if (destinationDirection == Vector3.zero)
            {
                return;
            }

            // The fraction passed on is speed times frame time, for example 15 × 0.016 ≈ 0.24 of
            // the way per frame at 60 fps.
            FaceDirection =
                MathHelper.DirectionLerp(FaceDirection, destinationDirection, Config.DirectionAngleSlerpSpeed * Time.deltaTime);
        }

        public override void Release()
        {

        }

        /// <summary>
        /// forceMove is never cleared here, so after one call the forced direction applies on every
        /// frame with no firing, grenade or movement.
        /// </summary>
        public void SetFaceDirection(Vector3 vector)
        {
            forceMove = true;
            ForceDirection = vector;
        }
    }
}
