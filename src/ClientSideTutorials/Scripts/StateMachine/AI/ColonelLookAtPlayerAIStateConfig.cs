/*
 * Unity asset that produces the look-at-player state: Create returns a new state initialized with
 * this config on each call, and GetObjectType returns that state's type.
 */
using Core.GameLogic.AI;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace ClientSideTutorials.Scripts.StateMachine.AI
{
    [CreateAssetMenu(fileName = "ColonelLookAtPlayerAIStateConfig", menuName = "Configs/AI/Tutorial/ColonelLookAtPlayerAIStateConfig")]
    [System.Serializable]
    public class ColonelLookAtPlayerAIStateConfig : AIStateConfig
    {
        public override IAIState Create(IGameObject owner)
        {
            var state = new ColonelLookAtPlayerAIState();
            state.Initialize(this);
            return state;// wait for custom logic
        }

        public override System.Type GetObjectType()
        {
            return typeof(ColonelLookAtPlayerAIState);
        }
    }
}
