/*
 * Asset settings for the waypoint patrol state. They set the arrival radius, how often distance is
 * checked, whether to wait for damage, and at which waypoint count to wait. Create returns a new
 * state initialized with this asset.
 */
using Core.GameLogic.AI;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace ClientSideTutorials.Scripts.StateMachine.AI
{
    [CreateAssetMenu(fileName = "TutorialMoveToWaypointsAIState", menuName = "Configs/AI/Tutorial/TutorialMoveToWaypointsAIStateConfig")]
    [System.Serializable]
    public class TutorialMoveToWaypointsAIStateConfig : AIStateConfig
    {
        [SerializeField]
        public float NecessaryDistance = 3f;
        [SerializeField]
        public float CheckDistanceTimeInterval = 1f;
        [SerializeField]
        public bool WaitUntilDamageComes = true;
        /// <summary>
        /// Compared with the number of waypoints advanced, so 1 means the first waypoint after the
        /// start point.
        /// </summary>
        [SerializeField]
        public int WaitPointIndex = 1;

        public override IAIState Create(IGameObject owner)
        {
            var state = new TutorialMoveToWaypointsAIState();
            state.Initialize(this);
            return state;// wait for custom logic
        }

        public override System.Type GetObjectType()
        {
            return typeof(TutorialMoveToWaypointsAIState);
        }
    }
}
