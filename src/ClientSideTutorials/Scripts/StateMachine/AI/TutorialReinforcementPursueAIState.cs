/*
 * Keeps a reinforcement unit near the player unit. Enter captures the player unit and the tutorial
 * movable aspect. Execute runs its logic at most once per UpdateLogicTimeOut. When the unit is
 * farther away than PursueMaxDistance, it sends the unit to a random horizontal point
 * PursueDistance from the player.
 */
using ClientSideTutorials.Aspects;
using Core.GameLogic.AI;
using Core.GameLogic.Aspects;
using Core.GameLogic.GameObjects;
using ClientSideTutorials.Scripts.Tutorial.Elements;
using UnityEngine;

namespace ClientSideTutorials.Scripts.StateMachine.AI
{
    public class TutorialReinforcementPursueAIState : AIBaseState<TutorialReinforcementPursueAIStateConfig>
    {
        private float lastLogicTime;
        private IGameObject owner;
        private TutorialMovableAspect movableAspect;
        
        public override void Enter()
        {
            lastLogicTime = float.MinValue;
            owner = TutorialControlHandler.Instance.Unit;
            movableAspect = (TutorialMovableAspect)ControlledUnit.GetActiveAspect<IMovableAspect>();
        }

        public override void Execute(float delaySinceLastExecute)
        {
            if (lastLogicTime > Time.time || owner == null || ControlledUnit == null)
            {
                return;
            }
            lastLogicTime = Config.UpdateLogicTimeOut + Time.time;

            if (Vector3.Distance(ControlledUnit.Position, owner.Position) > Config.PursueMaxDistance)
            {
                movableAspect.SetDestination(RandomizedPointNearPosition(owner.Position), true); ;
            }
        }

        private Vector3 RandomizedPointNearPosition(Vector3 position)
        {
            // The random x and z each lie in -0.5 to 0.5, and normalizing turns them into a unit
            // direction; for example, (0.3, 0, -0.4) becomes (0.6, 0, -0.8) before PursueDistance
            // scales it.
            var randomPositionOffset = new Vector3(Random.value - .5f, 0, Random.value - .5f).normalized * Config.PursueDistance;

            return position + randomPositionOffset;
        }
    }
}
