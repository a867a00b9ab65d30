/*
 * Idle AI state: Enter and Execute issue no movement, facing or firing commands.
 */
using Core.GameLogic.AI;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace ClientSideTutorials.Scripts.StateMachine.AI
{
    //no behaviour
    public class TutorialEmptyAIState : AIBaseState<TutorialEmptyAIStateConfig>
    {
        public override void Enter()
        {
        }

        public override void Execute(float delaySinceLastExecute)
        {
        }
    }
}
