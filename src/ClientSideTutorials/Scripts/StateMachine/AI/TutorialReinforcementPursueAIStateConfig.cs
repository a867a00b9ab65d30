using Core.GameLogic.AI;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace ClientSideTutorials.Scripts.StateMachine.AI
{
    /// <summary>
    /// The unit checks every UpdateLogicTimeOut seconds and, once farther than PursueMaxDistance
    /// from the player, heads for a point PursueDistance away from the player.
    /// </summary>
    [CreateAssetMenu(fileName = "TutorialReinforcementPursueAIStateConfig", menuName = "Configs/AI/Tutorial/TutorialReinforcementPursueAIStateConfig")]
    [System.Serializable]
    public class TutorialReinforcementPursueAIStateConfig : AIStateConfig
    {
        public float UpdateLogicTimeOut = 0.5f;
        public float PursueMaxDistance = 6f;
        public float PursueDistance = 3f;

        public override IAIState Create(IGameObject owner)
        {
            var state = new TutorialReinforcementPursueAIState();
            state.Initialize(this);
            return state;
        }

        public override System.Type GetObjectType()
        {
            return typeof(TutorialReinforcementPursueAIState);
        }
    }
}
