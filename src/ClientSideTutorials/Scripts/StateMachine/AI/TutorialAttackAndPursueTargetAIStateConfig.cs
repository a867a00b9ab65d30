/*
 * Asset settings for the attack-and-pursue state: the distances that decide leaving and firing,
 * the throttles for entry checks and path updates, and the targeting config used in the search.
 * Create returns a new state initialized with this asset.
 */
using Core.Configs.TargetingSystem;
using Core.GameLogic.AI;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace ClientSideTutorials.Scripts.StateMachine.AI
{
    [CreateAssetMenu(fileName = "TutorialAttackAndPursueTargetAIStateConfig", menuName = "Configs/AI/Tutorial/TutorialAttackAndPursueTargetAIStateConfig")]
    [System.Serializable]
    public class TutorialAttackAndPursueTargetAIStateConfig : AIStateConfig
    {
        [SerializeField]
        public float LeaveStateDistance = 6;
        [SerializeField]
        public float CheckEnterStateDelay = .5f;
        [SerializeField]
        public float StateUpdateDelay = .1f;
        /// <summary>
        /// Starts at 0 unless it is set on the asset. At 0, the firing branch needs a distance of
        /// exactly zero.
        /// </summary>
        [SerializeField]
        public float AttackDistance;
        [SerializeField]
        public TargetingConfig TargetingConfig;

        public override IAIState Create(IGameObject owner)
        {
            var state = new TutorialAttackAndPursueTargetAIState();
            state.Initialize(this);
            return state;// wait for custom logic
        }
        public override System.Type GetObjectType()
        {
            return typeof(TutorialAttackAndPursueTargetAIState);
        }
    }
}
