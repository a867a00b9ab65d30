/*
 * Walks a unit toward a static target transform until it is close. CanEnterSpecific admits the
 * state only while a target exists more than MIN_DISTANCE away. Enter, then Execute once per
 * STATE_DELAY of accumulated frame time, re-issue the destination, and the state exits when the
 * distance falls under MIN_DISTANCE or the target is cleared.
 */
using Core.GameLogic.AI;
using UnityEngine;

namespace ClientSideTutorials.Scripts.StateMachine.AI
{
    public class ColonelMoveToPointAIState : AIBaseState<ColonelMoveToPointAIStateConfig>
    {
        private const float MIN_DISTANCE = 2.5f;
        private const float STATE_DELAY = 1f;
        /// <summary>
        /// Static, so a single assignment steers every instance of this state at once.
        /// </summary>
        public static Transform TargetTransform;

        private float lastEnterStateTime;
        private float currentStateDelay;

        protected override bool CanEnterSpecific()
        {
            if (TargetTransform == null)
                return false;

            return Vector3.Distance(TargetTransform.position, ControlledUnit.Position) > MIN_DISTANCE;
        }

        public override void Enter()
        {
            ProceedLogic();
        }

        public override void Execute(float delaySinceLastExecute)
        {
            if (TargetTransform == null)
            {
                Exit();
                return;
            }

            currentStateDelay -= Time.deltaTime;
            if (currentStateDelay <= 0)
            {
                ProceedLogic();
            }
        }

        private void ProceedLogic()
        {
            currentStateDelay = STATE_DELAY;
            if (Vector3.Distance(TargetTransform.position, ControlledUnit.Position) < MIN_DISTANCE)
            {
                Exit();
                return;
            }

            ControlledUnit.GetActiveAspect<Core.GameLogic.Aspects.IMovableAspect>().SetDestination(TargetTransform.position, false);
        }
    }
}
