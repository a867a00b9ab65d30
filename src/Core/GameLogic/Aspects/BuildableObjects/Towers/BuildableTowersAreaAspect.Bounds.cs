using UnityEngine;

namespace Core.GameLogic.Aspects.BuildableObjects.Towers
{
    public partial class BuildableTowersAreaAspect
    {
        /// <summary>
        /// The low and high corners of the area collider's bounds, taken when the grid is built.
        /// </summary>
        private Vector3 startBoundsPoint;
        private Vector3 endBoundsPoint;
    }
}
