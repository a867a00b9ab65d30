/*
 * A node in a waypoint graph that holds a position, an optional capturable aspect and a fixed
 * array of reachable waypoints. GetNextRandomWaypoint picks a random neighbour and tries not to
 * return to the previous point. GetNextPoint returns the first neighbour. Both return null when
 * there are no neighbours.
 */
using Core.GameLogic.Aspects.CaptureAspects;
using UnityEngine;

namespace Core.GameLogic.Waypoints
{
    public class WayPoint : IWayPoint
    {
        private readonly WayPoint[] canMoveTo;
        public ICapturableAspect CapturableAspect { get; set; }

        public Vector3 Position { get; set; }

        public WayPoint(Vector3 position)
        {
            Position = position;
            canMoveTo = null;
            CapturableAspect = null;
        }

        public WayPoint(Vector3 position, ICapturableAspect capturableBridgeAspect, WayPoint[] canMoveTo)
        {
            CapturableAspect = capturableBridgeAspect;
            Position = position;
            this.canMoveTo = canMoveTo;
        }

        public IWayPoint GetNextRandomWaypoint(IWayPoint previousPoint)
        {
            if (canMoveTo == null || canMoveTo.Length == 0)
                return null;

            if (previousPoint == null || canMoveTo.Length == 1)
                return canMoveTo[Random.Range(0, canMoveTo.Length)];

            var randomPoint = Random.Range(0, canMoveTo.Length);

            // On a match with the previous position it steps to the next index, wrapping to 0.
            // Example: with neighbours A, B, C, previous B and a roll of 1, it returns C.
            if (canMoveTo[randomPoint].Position.Equals(previousPoint.Position))
            {
                randomPoint++;

                if (randomPoint >= canMoveTo.Length)
                    randomPoint = 0;
            }

            return canMoveTo[randomPoint];
        }

	    public IWayPoint GetNextPoint()
	    {
		    if (canMoveTo == null || canMoveTo.Length == 0)
			    return null;

		    return canMoveTo[0];
	    }
    }
}
