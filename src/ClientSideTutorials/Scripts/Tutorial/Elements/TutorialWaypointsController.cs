using System.Collections.Generic;
using Assets.Scripts.UI.Patterns;
using UnityEngine;

namespace ClientSideTutorials.Scripts.Tutorial.Elements
{
    /// <summary>
    /// The tutorial scene's waypoint routes: the points where the routes start.
    /// </summary>
    public class TutorialWaypointsController : SingletonMonobehaviour<TutorialWaypointsController>
    {
        [SerializeField]
        private List<WaypointMono> startWayPoints = new List<WaypointMono>();

        public List<WaypointMono> StartWayPoints
        {
            get { return startWayPoints; }
        }
    }
}
