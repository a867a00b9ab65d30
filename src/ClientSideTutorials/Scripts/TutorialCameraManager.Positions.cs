using UnityEngine;

namespace ClientSideTutorials.Scripts
{
    public partial class TutorialCameraManager
    {
        /// <summary>
        /// Offset from the followed point to the camera, taken from the start position in Awake.
        /// </summary>
        private Vector3 cameraOffset;

        /// <summary>
        /// Extra offset added after the height clamp.
        /// </summary>
        private Vector3 movingCameraOffset;

        /// <summary>
        /// Where the camera is heading this frame and where it headed the frame before.
        /// </summary>
        private Vector3 targetPosition;
        private Vector3 previousTargetPosition;

        /// <summary>
        /// This frame's camera position after the lerp.
        /// </summary>
        private Vector3 newPosition;
    }
}
