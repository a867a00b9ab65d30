using UnityEngine;

namespace Core.FogOfWar
{
    public partial class FogOfWarGridSettings
    {
        /// <summary>
        /// The world point where the editor last painted on the grid.
        /// </summary>
        [HideInInspector]
        public Vector3 Point;

        /// <summary>
        /// The world point under the editor's cursor now.
        /// </summary>
        [HideInInspector]
        public Vector3 RealtimePoint;

        /// <summary>
        /// World position of grid cell (0, 0), worked out on each gizmo draw.
        /// </summary>
        private Vector3 drawOffcet;
    }
}
