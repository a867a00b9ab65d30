/*
 * Drag input turns the model about its Y axis, and the pose it returns to is read in the
 * CharAnimCtrl setter, so the model must be assigned before any drag for the reset to work.
 */
using UI.UGUI;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    /// <summary>
    /// Turns the model of CharAnimCtrl by drag, and back to its start rotation when the drag ends.
    /// </summary>
    public class SimpleCharacterRotator : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField] private float degreesPerPixel = 0.5f;

        private MenuCharacterAnimCtrl charAnimCtrl;
        private Quaternion startRotation;
        private Vector2 lastPosition;

        public MenuCharacterAnimCtrl CharAnimCtrl
        {
            get { return charAnimCtrl; }
            set
            {
                charAnimCtrl = value;
                // Assigning null keeps the old startRotation, but turning and resetting both stop
                // until a model is set again.
                if (value != null)
                {
                    startRotation = value.transform.localRotation;
                }
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            lastPosition = eventData.position;
        }

        public void OnDrag(PointerEventData eventData)
        {
            // Only horizontal movement counts: a drag of 40 pixels to the right at 0.5 degrees per
            // pixel turns the model by -20 degrees.
            var deltaX = eventData.position.x - lastPosition.x;
            lastPosition = eventData.position;
            if (charAnimCtrl != null)
            {
                charAnimCtrl.transform.Rotate(0f, -deltaX * degreesPerPixel, 0f);
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (charAnimCtrl != null)
            {
                // The local rotation is restored, matching what the setter stored.
                charAnimCtrl.transform.localRotation = startRotation;
            }
        }
    }
}
