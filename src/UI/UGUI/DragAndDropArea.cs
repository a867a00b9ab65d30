/*
 * Forwards UI drops on this object to OnDropped subscribers, passing the dragged GameObject from
 * the pointer event.
 */
using System;
using Assets.Scripts.UI.Extensions;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UI.UGUI
{
    public class DragAndDropArea : MonoBehaviour, IDropHandler {

        public event Action<GameObject> OnDropped;

        public void OnDrop(PointerEventData eventData) {
            OnDropped.SafeInvoke(eventData.pointerDrag);
        }
    }
}
