using UI.UGUI;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    /// <summary>
    /// Turns the lobby character model around its vertical axis while the player drags over the
    /// preview; the model is the one of charAnimCtrl.
    /// </summary>
    public class MenuCharacterRotator : MonoBehaviour, IBeginDragHandler, IDragHandler
    {
        public MenuCharacterAnimCtrl charAnimCtrl;

        [SerializeField] private float degreesPerPixel = 0.5f;

        private Vector2 lastPosition;

        public void OnBeginDrag(PointerEventData eventData)
        {
            lastPosition = eventData.position;
        }

        public void OnDrag(PointerEventData eventData)
        {
            var deltaX = eventData.position.x - lastPosition.x;
            lastPosition = eventData.position;
            if (charAnimCtrl != null)
            {
                charAnimCtrl.transform.Rotate(0f, -deltaX * degreesPerPixel, 0f);
            }
        }
    }
}
