/*
 * Each frame this turns the transform so that its local right axis points along a smoothed version
 * of its per-frame displacement. The component keeps the previous position, the smoothed
 * displacement and the SmoothDamp velocity between frames, and OnEnable resets all three.
 */
using UnityEngine;

namespace Core.Visual.Animations
{
    public partial class RotationOnMoveTrajectory : MonoBehaviour
    {
        [SerializeField]
        public float smoothTime = 2f;

        protected void OnEnable()
        {
            Reset();
        }

        protected void Update()
        {
            OnMove();
            // The position is recorded after OnMove, so the next frame measures the displacement
            // since this frame.
            lastPosition = transform.position;
        }

        private void Reset()
        {
            lastPosition = transform.position;
            currentSpeed = Vector3.zero;
            velocity = Vector3.zero;
        }

        private void OnMove()
        {
            var speed = transform.position - lastPosition;
            // The smoothing time is scaled by the frame time. With smoothTime 2 at 60 fps it is
            // about 0.033 seconds.
            currentSpeed = Vector3.SmoothDamp(currentSpeed, speed, ref velocity, smoothTime * Time.deltaTime);

            // When the object is not moving, the current facing is kept.
            if (currentSpeed != Vector3.zero)
            {
                transform.right = currentSpeed;
            }
        }
    }
}
