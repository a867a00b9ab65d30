using Core.GameLogic.Waypoints;
using UnityEngine;

namespace ClientSideTutorials.Scripts.Tutorial.Elements
{
    /// <summary>
    /// A waypoint placed in the tutorial scene, linked in the inspector to the points a unit may
    /// go on to.
    /// </summary>
    public class WaypointMono : MonoBehaviour, IWayPoint
    {
        [SerializeField]
        private WaypointMono[] nextPoints = new WaypointMono[0];

        public Vector3 Position
        {
            get { return transform.position; }
        }

        /// <summary>
        /// A random linked point; when the roll lands on the previous point and there is another
        /// way, the next linked point is taken instead. Null at an end point.
        /// </summary>
        public IWayPoint GetNextRandomWaypoint(IWayPoint previousPoint = null)
        {
            if (nextPoints == null || nextPoints.Length == 0)
                return null;

            int index = Random.Range(0, nextPoints.Length);
            if (previousPoint != null && nextPoints.Length > 1 && nextPoints[index].Position.Equals(previousPoint.Position))
            {
                index = (index + 1) % nextPoints.Length;
            }

            return nextPoints[index];
        }

        public IWayPoint GetNextPoint()
        {
            if (nextPoints == null || nextPoints.Length == 0)
                return null;

            return nextPoints[0];
        }
    }
}
