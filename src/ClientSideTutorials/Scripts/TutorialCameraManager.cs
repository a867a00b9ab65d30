/*
 * Eases the tutorial camera rig toward a target position in LateUpdate, reached through the static
 * Instance. The target is either derived every frame from a followed transform through LookAt, or
 * set directly by MoveCameraTo, LookAtWorldPos or TeleportTo, which drop the followed transform.
 * The rig is lerped toward the height-clamped target using unscaled time. The main camera is then
 * placed at the result, pulled onto the constraint polygon when it falls outside. Static calls
 * need Awake to have run.
 */
using UnityEngine;
using ClientSideTutorials.Scripts.Tutorial.Elements;

namespace ClientSideTutorials.Scripts
{
    public partial class TutorialCameraManager : MonoBehaviour
    {
        public static TutorialCameraManager Instance;

        protected const string ANIMATION_BLUR = "Blur";
        public Vector2 heightRange = new Vector2(19, 25);

        protected const float SLOW_MOVE_SPEED = 3.0f;
        protected const float FAST_MOVE_SPEED = 8.0f;

        public static Vector3 PreviousTargetPosition { get { return Instance.previousTargetPosition; } }
        public static Vector3 LastTargetPosition { get { return Instance.targetPosition; } }

        Animator animator;

        private static Camera currentCamera = null;

        /// <summary>
        /// Starts at 2, but the first LateUpdate sets it to SLOW_MOVE_SPEED, and both branches keep
        /// it there afterwards.
        /// </summary>
        private float cameraSmooth = 2;

        [SerializeField]
        public Transform DefaultPositionTransform;
        Transform targetTransform;

        void Awake()
        {
            Instance = this;

            SetTargetTransform(DefaultPositionTransform);
                        
            cameraOffset = transform.position;

            targetPosition = transform.position;

            animator = GetComponent<Animator>();

            currentCamera = Camera.main;
        }
        public void Start()
        {
            if (targetTransform)
            {
                SetTargetTransform(targetTransform);
            }
        }
        public static void MoveCameraTo(Vector3 pos)
        {
            Instance.targetTransform = null;
            Instance.targetPosition = pos;
        }
        public static void LookAtWorldPos(Vector3 pos, bool instant = false)
        {
            if (Instance == null)
                return;

            if (instant)
            {
                TeleportTo(Instance.LookAt(pos));
            }
            else
            {
                Instance.targetTransform = null;
                Instance.targetPosition = Instance.LookAt(pos);
            }
        }

        public static bool Blur
        {
            get
            {
                if (Instance == null)
                    return false;

                return Instance.animator.GetBool(ANIMATION_BLUR);
            }
        }

        private void OnDestroy()
        {
            currentCamera = null;
            
            // Only the registered instance clears the static, so a newer instance stays registered
            // when an older one is destroyed.
            if(Instance == this)
                Instance = null;
        }
        Vector3 LookAt(Vector3 at)
        {
            var plane = new Plane(Vector3.up, Vector3.zero);
            var ray = new Ray(at + cameraOffset, transform.forward);
            PlayerInputController.PlaneRayIntersection(plane, ray);

            Vector3 lookAtPosition = Vector3.zero;

            // The result is the point plus the starting offset, with height clamped to heightRange
            // and movingCameraOffset added. For example, (10,0,5) with offset (0,22,-12) gives
            // (10,22,-7) before that addition.
            Vector3 lookAtPos = at + cameraOffset - lookAtPosition;
            lookAtPos.y = Mathf.Clamp(lookAtPos.y, heightRange.x, heightRange.y);
            lookAtPos += movingCameraOffset;

            return lookAtPos;
        }
        private void LateUpdate()
        {
            previousTargetPosition = targetPosition;


            var offset = Vector3.zero;
            // Smooths facingDir toward zero over roughly 0.75 seconds, so a value set in the
            // inspector fades out of the followed point.
            facingDir = Vector3.SmoothDamp(facingDir, offset, ref curentVelocity, 0.75f);

            // While a transform is followed, it sets the target every frame; MoveCameraTo and
            // LookAtWorldPos stop following.
            if (targetTransform)
                targetPosition = LookAt(targetTransform.position + facingDir);

            Vector3 _targetPosition = targetPosition;

            float maxSpeed = SLOW_MOVE_SPEED;
            if (cameraSmooth > maxSpeed)
            {
                cameraSmooth = maxSpeed;
            }
            else
            {
                cameraSmooth = Mathf.Clamp(cameraSmooth += 0.08f, SLOW_MOVE_SPEED, maxSpeed);
            }

            _targetPosition.y = Mathf.Clamp(_targetPosition.y, heightRange.x, heightRange.y);

            // For example, at 60 fps with rate 3 the step is about 0.05, closing 5% of the gap
            // each frame. Clamping to 1 keeps a long frame from overshooting.
            float step = Mathf.Clamp01(Time.unscaledDeltaTime * cameraSmooth);

            newPosition = Vector3.Lerp(transform.position, _targetPosition, step);
            transform.position = newPosition;

            // The rig keeps the unconstrained position; only the camera itself is pulled back into
            // the polygon.
            if (!CameraConstrain.Instance.IsPointBelongPolygon(newPosition))
            {
                newPosition = CameraConstrain.Instance.GetPolygonIntersectionPoint(newPosition);
            }

            currentCamera.transform.position = newPosition;
        }

        [SerializeField]
        private Vector3 facingDir = Vector3.zero;
        private Vector3 curentVelocity = Vector3.zero;
        public static void TeleportTo(Vector3 pos)
        {
            Instance.targetPosition = pos;

            // The teleport keeps the rig's current height, clamped to heightRange, and moves only
            // x and z, while targetPosition still holds the requested height.
            pos = new Vector3(pos.x, Instance.transform.position.y, pos.z);

            pos.y = Mathf.Clamp(pos.y, Instance.heightRange.x, Instance.heightRange.y);

            Instance.transform.position = pos;
        }

        public static void SetTargetTransform(Transform newTargetTransform)
        {
            Instance.targetTransform = newTargetTransform;
        }
    }
}
