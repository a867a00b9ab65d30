/*
 * Private movement fields of RotationOnMoveTrajectory: a last position, a speed and a velocity.
 */
using UnityEngine;

namespace Core.Visual.Animations
{
    public partial class RotationOnMoveTrajectory
    {
        private Vector3 lastPosition;
        private Vector3 currentSpeed;
        private Vector3 velocity;
    }
}
