/*
 * Turns a press or drag on the minimap into a world position and moves the camera there. Both
 * pointer handlers feed one mapping method, and Initialize must run first because it sets the rect
 * transform and both bounds.
 */
using Core;
using Core.GameLogic.Aspects.Visual;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.UI.MiniMap
{
    public class UIMiniMapCameraController : MonoBehaviour, IPointerDownHandler, IDragHandler
    {
        private Bounds worldBounds;
        private Bounds containerBounds;
        private RectTransform rectTransform;
        [SerializeField]
        private Vector2 cameraOffset;
        private bool needRotate;

        public void Initialize(Bounds world, Bounds container, bool needRotate)
        {
            this.needRotate = needRotate;
            rectTransform = transform as RectTransform;
            worldBounds = world;
            containerBounds = container;
        }

        public void OnDrag(PointerEventData eventData)
        {
            MoveCameraToPosition(eventData.position);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            MoveCameraToPosition(eventData.position);
        }

        private void MoveCameraToPosition(Vector2 position)
        {
            Vector2 movePosition;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, position, null, out movePosition);
            Vector2 percentPosition = Vector2.zero;
            // Dividing the local point by the container size gives a fraction of the minimap, e.g.
            // container 200x100 and local point (50,25) give (0.25,0.25).
            percentPosition.x = movePosition.x / containerBounds.Size.x;
            percentPosition.y = movePosition.y / containerBounds.Size.y;
            percentPosition.x = needRotate ? 1 - percentPosition.x : percentPosition.x;
            percentPosition.y = needRotate ? 1 - percentPosition.y : percentPosition.y;
            // The axes swap here: the x fraction scales the world height and the y fraction scales
            // the world width, so a world size of (400,800) gives realWorldX 200 and realWorldY
            // 100.
            float realWorldX = percentPosition.x * worldBounds.Size.y;
            float realWorldY = percentPosition.y * worldBounds.Size.x;
            TouchCtrl.StartTacticCamera();
            // realWorldY is measured back from the far world edge, so the example lands at left x
            // + 300 on world X and bottom y + 200 on world Z, plus the serialized offset.
            CameraVisualAspect.Instance?.SetLookAtWorldPosition(new Vector3(worldBounds.LeftBottom.x + cameraOffset.x + (worldBounds.Size.x - realWorldY), 0, worldBounds.LeftBottom.y + cameraOffset.y + realWorldX), false);
            
        }
    }
}
