using UnityEngine;

namespace Core.GameLogic.Waypoints
{
    /// <summary>
    /// A point of a route that units walk, linked to the points they may go on to.
    /// </summary>
    public interface IWayPoint
    {
        Vector3 Position { get; }

        /// <summary>
        /// A random next point, avoiding the point the unit came from when there is another way;
        /// null at an end point.
        /// </summary>
        IWayPoint GetNextRandomWaypoint(IWayPoint previousPoint = null);

        /// <summary>
        /// The first next point (a fixed route); null at an end point.
        /// </summary>
        IWayPoint GetNextPoint();
    }
}
