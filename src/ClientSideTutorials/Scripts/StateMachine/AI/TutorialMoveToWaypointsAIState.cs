/*
 * Patrols a unit along a waypoint graph. On first entry, Enter picks the start waypoint nearest
 * the unit. Every CheckDistanceTimeInterval, Execute moves on to a random next waypoint once
 * within NecessaryDistance and re-issues the destination. The first CanEnterSpecific copies
 * WaitUntilDamageComes into a shared flag and subscribes to health changes, which clear it. While
 * the flag is set, the unit holds at waypoint WaitPointIndex.
 */
using Core.GameLogic.AI;
using Core.GameLogic.Aspects;
using Core.GameLogic.GameObjects;
using Core.GameLogic.Waypoints;
using ClientSideTutorials.Scripts.Tutorial.Elements;
using System.Collections.Generic;
using UnityEngine;


namespace ClientSideTutorials.Scripts.StateMachine.AI
{
    public class TutorialMoveToWaypointsAIState : AIBaseState<TutorialMoveToWaypointsAIStateConfig>
    {
        private float nextCheckDistanceTime;
        
        /// <summary>
        /// Static, so every instance shares it: a health change on any subscribed unit releases all
        /// waiting patrols, and each instance's first entry check rewrites the value.
        /// </summary>
        private static bool waitForDamage;
        private bool isWaitForDamageSetted;

        int stayIndex;
        /// <summary>
        /// Counts waypoints advanced past the start point, which counts as 0; it is compared with
        /// WaitPointIndex.
        /// </summary>
        int currentPointIndex = 0;

        IWayPoint CurrentWayPoint { get; set; }

        IMovableAspect MovableAspect => ControlledUnit?.GetActiveAspect<IMovableAspect>();
        
        protected override bool CanEnterSpecific()
        {
            if (!isWaitForDamageSetted)
            {
                waitForDamage = Config.WaitUntilDamageComes;
                isWaitForDamageSetted = true;

                IHealthAspect healthAspect = ControlledUnit.GetActiveAspect<IHealthAspect>();

                healthAspect.OnHealthChange += OnHealthChange;
            }

            return true;
        }

        private void OnHealthChange(float f)
        {
            waitForDamage = false;
        }

        public override void Enter()
        {
            IMovableAspect currentMovableAspect = MovableAspect;
            if (currentMovableAspect == null)
            {
                return;
            }

            if (CurrentWayPoint == null)
            {
                List<WaypointMono> startPoints = TutorialWaypointsController.Instance.StartWayPoints;
                // Needs at least one start waypoint. The loop keeps the nearest; on a tie the
                // earlier one stays, since only a strictly smaller distance replaces it.
                CurrentWayPoint = startPoints[0];

                IGameObject owner = ControlledUnit;
                var minDist = Vector3.Distance(owner.Position, CurrentWayPoint.Position);
                int startPointsCount = startPoints.Count;
                for (int i = 1; i < startPointsCount; i++)
                {
                    var pos = startPoints[i].Position;
                    var dist = Vector3.Distance(owner.Position, pos);
                    if (dist < minDist)
                    {
                        minDist = dist;
                        CurrentWayPoint = startPoints[i];
                    }
                }

                // Set only on first entry, so a re-entry keeps the current waypoint and the
                // remaining countdown.
                nextCheckDistanceTime = Config.CheckDistanceTimeInterval;
            }
        }

        public override void Execute(float delaySinceLastExecute)
        {
            IMovableAspect movableAspect = MovableAspect;
            if (CurrentWayPoint == null || movableAspect == null)
            {
                Exit();
                return;
            }

            nextCheckDistanceTime -= delaySinceLastExecute;

            if (nextCheckDistanceTime < 0)
            {
                nextCheckDistanceTime = Config.CheckDistanceTimeInterval;

                var needSwitchPathPoint = Vector3.Distance(ControlledUnit.Position, CurrentWayPoint.Position) < Config.NecessaryDistance;

                if (needSwitchPathPoint)
                {
                    // With WaitPointIndex 1, the unit advances from the start point to one
                    // successor and then stays there until a health change clears the flag.
                    if (waitForDamage && currentPointIndex == Config.WaitPointIndex)
                    {
                        return;
                    }

                    // With no next waypoint, the method returns before re-issuing a destination,
                    // so the unit stays in this state with its last destination.
                    var nextPoint = CurrentWayPoint.GetNextRandomWaypoint();
                    if (nextPoint == null)
                    {
                        return;
                    }
                    CurrentWayPoint = nextPoint;
                    currentPointIndex += 1;
                }

                if (CurrentWayPoint != null)
                {
                    movableAspect.SetDestination(CurrentWayPoint.Position, false);
                }
            }
        }

        public override void Release()
        {
        }
    }
}
