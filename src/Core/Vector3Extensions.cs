using UnityEngine;

namespace Core
{
    /// <summary>
    /// Checks on positions in the ground (XZ) plane.
    /// </summary>
    public static class Vector3Extensions
    {
        /// <summary>
        /// True when point lies in the square of half-side halfSize centred on center, in the XZ
        /// plane (height is ignored); the edges count as inside.
        /// </summary>
        public static bool IsPointInsideSquare(this Vector3 center, Vector3 point, float halfSize)
        {
            return Mathf.Abs(point.x - center.x) <= halfSize && Mathf.Abs(point.z - center.z) <= halfSize;
        }
    }
}
