using UnityEngine;

namespace Core.Visual.Animations
{
    public partial class SimpleOnMoveRotation
    {
        /// <summary>
        /// Euler angles turned per unit of smoothed speed, in the direction of movement.
        /// </summary>
        [SerializeField]
        public Vector3 Rotations;

        private Vector3 lastPosition;
        private Vector3 currentSpeed;
        private Vector3 velocity;
    }
}
