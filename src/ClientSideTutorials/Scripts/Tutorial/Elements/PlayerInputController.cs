using UnityEngine;

namespace ClientSideTutorials.Scripts.Tutorial.Elements
{
    /// <summary>
    /// Input geometry helpers of the tutorial.
    /// </summary>
    public static class PlayerInputController
    {
        /// <summary>
        /// The point where the ray's line crosses the plane; the ray's origin when they are
        /// parallel.
        /// </summary>
        public static Vector3 PlaneRayIntersection(Plane plane, Ray ray)
        {
            float enter;
            plane.Raycast(ray, out enter);

            return ray.GetPoint(enter);
        }
    }
}
