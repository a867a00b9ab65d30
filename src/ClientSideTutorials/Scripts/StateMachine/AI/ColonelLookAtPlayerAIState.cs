/*
 * Keeps a tutorial unit turned toward the player's unit. Entering the state clears the movement
 * flags on the tutorial movable aspect. Each Execute then sets the face direction to the
 * normalized offset toward the player, and it exits once the control handler no longer holds a
 * unit.
 */
using ClientSideTutorials.Aspects;
using Core.GameLogic.AI;
using Core.GameLogic.Aspects;
using UnityEngine;
using ClientSideTutorials.Scripts.Tutorial.Elements;

namespace ClientSideTutorials.Scripts.StateMachine.AI
{
    public class ColonelLookAtPlayerAIState : AIBaseState<ColonelLookAtPlayerAIStateConfig>
    {
        private float lastEnterStateTime;

        public override void Enter()
        {
            // The cast requires the active movable aspect to be the tutorial implementation.
            var movableAspect = (TutorialMovableAspect)ControlledUnit.GetActiveAspect<IMovableAspect>();
            movableAspect.IsMoving = false;
            movableAspect.MoveToPoint = false;
        }

        public override void Execute(float delaySinceLastExecute)
        {
            if (TutorialControlHandler.Instance.Unit == null)
            {
                Exit();
                return;
            }


            var faceDirection = (TutorialControlHandler.Instance.Unit.Position - ControlledUnit.Position).normalized;


            ControlledUnit.GetActiveAspect<IFaceDirectionAspect>().SetFaceDirection(faceDirection);
            
        }
    }
}
