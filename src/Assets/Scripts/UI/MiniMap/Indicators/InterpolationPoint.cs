/*
 * Holds a world position together with a time value; the constructor sets both at once.
 */
using UnityEngine;
using UnityHelpers.NetworkExtension;

namespace Assets.Scripts.UI.MiniMap.Indicators
{
    public partial struct InterpolationPoint
    {
        public InterpolationPoint(Vector3 position, float time) : this()
        {
            Position = position;
            Time = time;
        }

        public Vector3 Position { get; set; }
    }
}
