/*
 * Asset settings for the reinforcement attack state: the firing and search radius, how far short
 * of the target to stop, and how far the player unit may get before the state is left. Create
 * returns a new state initialized with this asset. The fields are public, so Unity serializes them
 * without attributes.
 */
using Core.Configs.TargetingSystem;
using Core.GameLogic.AI;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace ClientSideTutorials.Scripts.StateMachine.AI
{
        [CreateAssetMenu(fileName = "TutorialReinforcementAttackTargetAIStateConfig", menuName = "Configs/AI/Tutorial/TutorialReinforcementAttackTargetAIStateConfig")]
        [System.Serializable]
        public class TutorialReinforcementAttackTargetAIStateConfig : AIStateConfig
        {
            public float AttackDistance = 4f;
            public float StayDistance = 3f;
            public float LeaveStateToPursueOwnerDistance = 8;

            public override IAIState Create(IGameObject owner)
            {
                var state = new TutorialReinforcementAttackTargetAIState();
                state.Initialize(this);
                return state;// wait for custom logic
            }

            public override System.Type GetObjectType()
            {
                return typeof(TutorialReinforcementAttackTargetAIState);
            }
        }
}
