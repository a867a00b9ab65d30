/*
 * Unity asset, available from the create-asset menu, that produces the idle tutorial AI state.
 * Create returns a new instance initialized with this config on each call, and GetObjectType
 * reports that state's type.
 */
using Core.GameLogic.AI;
using Core.GameLogic.GameObjects;
using System;
using UnityEngine;

namespace ClientSideTutorials.Scripts.StateMachine.AI
{

    //no behaviour
    [CreateAssetMenu(fileName = "EmptyState", menuName = "Configs/AI/Tutorial/TutorialEmptyAIStateConfig")]
    [Serializable]
    public class TutorialEmptyAIStateConfig : AIStateConfig
    {
        [SerializeField]
        public float StoppingDistance;

        public override IAIState Create(IGameObject owner)
        {
            var state = new TutorialEmptyAIState();
            state.Initialize(this);
            return state;
        }
        public override System.Type GetObjectType()
        {
            return typeof(TutorialEmptyAIState);
        }
    }
}
