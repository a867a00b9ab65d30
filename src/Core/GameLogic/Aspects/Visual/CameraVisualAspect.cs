using Core.Visual;
using UnityEngine;

namespace Core.GameLogic.Aspects.Visual
{
    /// <summary>
    /// Moves the main camera over the local player's unit: it follows the unit, or in the tactics
    /// mode looks at the point it was given. The aspect of the local user's unit is Instance.
    /// </summary>
    public class CameraVisualAspect : BaseAspect
    {
        public static CameraVisualAspect Instance { get; private set; }

        /// <summary>
        /// Camera position relative to the point it looks at.
        /// </summary>
        [SerializeField]
        private Vector3 cameraOffset = new Vector3(0f, 18f, -10f);

        /// <summary>
        /// How fast the camera closes in on its point, per second.
        /// </summary>
        [SerializeField]
        private float followSpeed = 5f;

        private Vector3 lookAtPosition;
        private Vector3 lastEffectOffset;

        public override void StartAspect()
        {
            if (!Owner.BelongsToUser)
                return;

            Instance = this;
            lookAtPosition = Owner.Position;
            enabled = true;
            MoveCamera(true);
        }

        public override void Release()
        {
            if (Instance == this)
            {
                Instance = null;
            }

            enabled = false;
        }

        /// <summary>
        /// The camera looks at the point; without smooth it jumps there at once.
        /// </summary>
        public void SetLookAtWorldPosition(Vector3 position, bool smooth)
        {
            lookAtPosition = position;
            MoveCamera(!smooth);
        }

        /// <summary>
        /// Leaves the tactics mode and puts the camera over the unit at once.
        /// </summary>
        public void TeleportToTarget()
        {
            CameraMoveController.IsInTacticsMode = false;
            lookAtPosition = Owner.Position;
            MoveCamera(true);
        }

        protected void LateUpdate()
        {
            if (CameraMoveController.PlayerModeAvaileable && !CameraMoveController.IsInTacticsMode)
            {
                lookAtPosition = Owner.Position;
            }

            MoveCamera(false);
        }

        private void MoveCamera(bool instant)
        {
            var camera = Camera.main;
            if (camera == null)
                return;

            var target = lookAtPosition + cameraOffset;
            var cameraTransform = camera.transform;
            var basePosition = cameraTransform.position - lastEffectOffset;
            cameraTransform.position = instant
                ? target
                : Vector3.Lerp(basePosition, target, Mathf.Clamp01(followSpeed * Time.deltaTime));
            cameraTransform.LookAt(cameraTransform.position - cameraOffset);

            // Camera move effects shift the camera on top of its path and are taken off again
            // before the next step.
            lastEffectOffset = CameraMoveEffectConfig.GetCurrentOffset(lookAtPosition);
            cameraTransform.position += lastEffectOffset;
        }
    }
}
