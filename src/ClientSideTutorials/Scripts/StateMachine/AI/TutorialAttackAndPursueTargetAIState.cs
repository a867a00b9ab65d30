/*
 * Finds a target in front of a tutorial unit, then alternates between chasing it and firing at it.
 * CanEnterSpecific searches at most once per CheckEnterStateDelay, using the unit's face direction
 * and the targeting config's base search range, and stores any hit in activeTarget. Enter caches
 * the fire and movable aspects that Execute relies on. Execute exits when the target is gone or
 * beyond LeaveStateDistance, fires in place within AttackDistance, and otherwise re-targets
 * movement at it every StateUpdateDelay.
 */
using ClientSideTutorials.Aspects;
using Core.GameLogic.AI;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.FireAspects;
using Core.GameLogic.GameObjects;
using Core.TargetingSystem;
using UnityEngine;

namespace ClientSideTutorials.Scripts.StateMachine.AI
{
    //mobs preset should contains this kind of ai state, on enter state will seeking the target ans attacks or pursuit
    public class TutorialAttackAndPursueTargetAIState : AIBaseState<TutorialAttackAndPursueTargetAIStateConfig>
    {
        private float lastCheckTime;
        private float lastUpdateTime;

        private IGameObject activeTarget;
        private TutorialFireControlAspect fireControlAspect;
        private IMovableAspect movableAspect;

        protected override bool CanEnterSpecific()
        {
            if (Time.time < lastCheckTime || ControlledUnit == null)
            {
                return false;
            }

            // Throttles the search: with the default 0.5, a call at time 10 blocks further
            // searches until 10.5, whether or not a target is found.
            lastCheckTime = Time.time + Config.CheckEnterStateDelay;

            var faceDirectionAspect = ControlledUnit.GetActiveAspect<IFaceDirectionAspect>();

            if (faceDirectionAspect == null)
                return false;

            var target = TargetingExtensions.FindTargetForTutorial(Config.TargetingConfig, ControlledUnit, faceDirectionAspect.FaceDirection, Config.TargetingConfig.SearchRange.BaseValue);
            if (target != null)
            {
                activeTarget = target.Target;
                return true;
            }

            return false;
        }

        public override void Enter()
        {
            if (ControlledUnit == null)
            {
                Exit();
                return;
            }

            fireControlAspect = (TutorialFireControlAspect)ControlledUnit.GetActiveAspect<IFireControlAspect>();
            movableAspect = ControlledUnit.GetActiveAspect<IMovableAspect>();
        }

        public override void Execute(float delaySinceLastExecute)
        {
            if (activeTarget == null || ControlledUnit == null)
            {
                Exit();
                return;
            }

            var dist = Vector3.Distance(activeTarget.Position, ControlledUnit.Position);
            if (dist > Config.LeaveStateDistance)
            {
                Exit();
                return;
            }

            if (dist > Config.AttackDistance)
            {
                fireControlAspect.IsFiring = false;
            }
            else
            {
                // On the first firing frame the destination is set to the unit's own position;
                // later frames skip this while IsFiring stays true.
                if (!fireControlAspect.IsFiring)
                    movableAspect.SetDestination(ControlledUnit.Position, true);

                fireControlAspect.IsFiring = true;//MoveStopFire!
                return;
            }

            // Only the chasing branch reaches this point, so the path is refreshed at most once
            // per StateUpdateDelay while out of attack range.
            if (Time.time < lastUpdateTime)
                return;


            lastUpdateTime = Time.time + Config.StateUpdateDelay;
            movableAspect.SetDestination(activeTarget.Position, true);
        }

        /// <summary>
        /// With the target cleared, a later Execute exits straight away unless a new
        /// CanEnterSpecific succeeds first.
        /// </summary>
        public override void Release()
        {
            activeTarget = null;
        }
    }
}
