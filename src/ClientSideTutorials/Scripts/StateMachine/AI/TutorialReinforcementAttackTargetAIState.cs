/*
 * Makes a reinforcement unit attack. CanEnterSpecific, at most once a second, adopts the player
 * unit's fire target or else searches within AttackDistance using the unit's own gun targeting
 * config, and subscribes to the target's destruction. Execute leaves when the target is destroyed
 * or the player unit is beyond LeaveStateToPursueOwnerDistance. Otherwise, once a second, it fires
 * within AttackDistance or stops firing and moves to StayDistance short of the target.
 */
using ClientSideTutorials.Aspects;
using Core.Configs.TargetingSystem;
using Core.GameLogic.AI;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.FireAspects;
using Core.GameLogic.GameObjects;
using Core.TargetingSystem;
using ClientSideTutorials.Scripts.Tutorial.Elements;
using UnityEngine;

namespace ClientSideTutorials.Scripts.StateMachine.AI
{
    //state shoots to find target with passed config or checks owner active target, if not finds moves to owner and attacks with ownder
    public class TutorialReinforcementAttackTargetAIState : AIBaseState<TutorialReinforcementAttackTargetAIStateConfig>
    {
        private float enterUpdate;

        private IGameObject activeTarget;
        private float updateDelay;
        private TutorialMovableAspect movableAspect;
        private TutorialFireControlAspect fireAspect;

        protected override bool CanEnterSpecific()
        {
            // optimization
            if (Time.time < enterUpdate)
                return false;
            // Rechecks are limited to one per second whether or not a target is found.
            enterUpdate = Time.time + 1f;

            // The player's target takes priority over a local search. This needs the control
            // handler to hold a unit whose fire aspect is the tutorial implementation.
            var target = ((TutorialFireControlAspect)TutorialControlHandler.Instance.Unit.GetActiveAspect<IFireControlAspect>()).ActiveTarget;
            if (target != null)
            {
                activeTarget = target;
                activeTarget.OnDestroyGameObject += OnTargetDestroy;
                return true;
            }

            // The null-conditional chain yields null when the unit, aspect, gun or gun config is
            // missing, and that skips the search.
            var config = (TargetingConfig)ControlledUnit?.GetActiveAspect<IFireControlAspect>()?.ActiveGun?.GunConfig?.TargetingConfig;
            if (config != null)
            {
                var targetResult = TargetingExtensions.FindTargetForTutorial(config,
                    ControlledUnit,
                    ControlledUnit.GetActiveAspect<IFaceDirectionAspect>().FaceDirection,
                    Config.AttackDistance);

                if (targetResult != null)
                {
                    activeTarget = targetResult.Target;
                    activeTarget.OnDestroyGameObject += OnTargetDestroy;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Unsubscribes before exiting, so this subscription triggers the handler at most once.
        /// </summary>
        private void OnTargetDestroy(IGameObject gameObject)
        {
            gameObject.OnDestroyGameObject -= OnTargetDestroy;
            Exit();
        }

        public override void Enter()
        {
            // float.MinValue lets the first Execute run its update immediately.
            updateDelay = float.MinValue;

            var ma = ControlledUnit.GetActiveAspect<IMovableAspect>();
            if (ma != null)
            {
                movableAspect = (TutorialMovableAspect)ma;
            }
            fireAspect = (TutorialFireControlAspect)ControlledUnit.GetActiveAspect<IFireControlAspect>();
        }

        public override void Execute(float delaySinceLastExecute)
        {
            if (activeTarget.IsDestroyed)
            {
                OnTargetDestroy(activeTarget);
                Exit();
                return;
            }

            if (Vector3.Distance(TutorialControlHandler.Instance.Unit.Position, ControlledUnit.Position) > Config.LeaveStateToPursueOwnerDistance)
            {
                // Called here only to drop the subscription on the target before exiting.
                OnTargetDestroy(activeTarget);
                Exit();
                return;
            }

            if (Time.time < updateDelay)
                return;

            updateDelay = Time.time + 1;

            if (Vector3.Distance(ControlledUnit.Position, activeTarget.Position) > Config.AttackDistance)
            {
                fireAspect.IsFiring = false;

                var dir = (activeTarget.Position - ControlledUnit.Position).normalized;
                if (movableAspect != null)
                {
                    // Example: with the target 10 units away along +x and StayDistance 3, the
                    // destination lies 7 units along +x from the unit, 3 short of the target.
                    movableAspect.SetDestination(activeTarget.Position - dir * Config.StayDistance, true);
                }
            }
            else
            {
                fireAspect.IsFiring = true;
            }
        }

        public override void Release()
        {
            activeTarget = null;
            fireAspect.IsFiring = false;
        }
    }
}
