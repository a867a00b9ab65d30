/*
 * Stun affector that, for 2 units of lifetime, freezes its owner by setting the forbid flags on
 * the tutorial movement and fire aspects, and shows a stun visual. ReleaseAffector clears both
 * flags again. AffectorUpdate does nothing, so the effect rests wholly on the flags set at start
 * and on the receiving aspect removing it when time runs out.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.FireAspects;
using Core.GameLogic.Aspects.Movable;
using Core.GameLogic.Behaviours;
using Core.GameLogic.GameObjects;

namespace ClientSideTutorials.Aspects.Affectors
{
    public class TutorialAffectorStun : TutorialAffector
    {
        private const float affectorLength = 2;
        
        private TutorialMovableAspect tutorialMovable;
        private TutorialFireControlAspect tutorialFire;

        public override string EffectPath()
        {
            return "Skills/StunEffect";
        }

        public override void AffectorUpdate()
        {
        }

        public override float AffectorLength()
        {
            return affectorLength;
        }

        protected override void ReleaseAffector()
        {
            if (tutorialMovable != null)
            {
                tutorialMovable.ForbidToMove = false;
            }

            if (tutorialFire != null)
            {
                tutorialFire.ForbidUpdateGun = false;
            }
        }

        public override void InitializeAffector(IGameObject owner)
        {
            LifeTime = AffectorLength();

            if (owner != null)
            {
                InitializeEffectObject(((IHasTransform)owner).transform);
                IMovableAspect movablePlayer = owner.GetActiveAspect<IMovableAspect>();
                if (movablePlayer != null)
                {
                    // The as-cast gives null for a movable aspect of any other type, so only
                    // tutorial aspects are frozen and later released.
                    tutorialMovable = movablePlayer as TutorialMovableAspect;
                }

                IFireControlAspect firePlayer = owner.GetActiveAspect<IFireControlAspect>();
                if (firePlayer != null)
                {
                    tutorialFire = firePlayer as TutorialFireControlAspect;
                }

                // Flags are set after both lookups; setting ForbidToMove also zeroes the rigidbody
                // velocity at once.
                if (tutorialMovable != null)
                {
                    tutorialMovable.ForbidToMove = true;
                }

                if (tutorialFire != null)
                {
                    tutorialFire.ForbidUpdateGun = true;
                }
            }
        }
    }
}
