/*
 * Lets a button start a drag that moves a temporary preview copy of its item. OnBeginDrag proceeds
 * only under a DragAndDropArea ancestor. It creates a PreviewWithQuality button, simulates a click
 * on the source, moves the copy under the drag area with raycast blocking turned off, and reports
 * the copy through OnDragBegin. OnDrag moves the copy to the pointer through the main canvas, and
 * OnEndDrag destroys it.
 */
using System;
using UI.UGUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.Buttons
{
    public class UIDraggableAddedComponent : UIAddedComponentBase, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public Action<GameObject> OnDragBegin;

        private bool dragEnabled;
        private IUIButton draggableButton;
        private Vector2 lastSavedPos;

        public void OnBeginDrag(PointerEventData eventData)
        {
            DragAndDropArea dragArea = GetComponentInParent<DragAndDropArea>();

            if (dragArea == null)
            {
                dragEnabled = false;
                return;
            }
            
            dragEnabled = true;

            // The copy is created as a child of this button and moved under the drag area a few
            // lines below.
            draggableButton = UIFactory.Buttons.CreateButton(new ButtonCreationSettings(ButtonCreationType.PreviewWithQuality, Button.Id), transform);
            draggableButton.DisableRaycast(false);
            Button.SimulateClick();

            draggableButton.transform.SetParent(dragArea.transform);
            
            CanvasGroup canvasGroup = draggableButton.gameObject.GetComponent<CanvasGroup>() == null ? draggableButton.gameObject.AddComponent<CanvasGroup>() : draggableButton.gameObject.GetComponent<CanvasGroup>();
            // With blocksRaycasts off, the copy does not catch the pointer, so drop targets
            // underneath still receive the drop.
            canvasGroup.blocksRaycasts = false;
            draggableButton.transform.localPosition = transform.localPosition;


            OnDragBegin.Invoke(draggableButton.gameObject);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (dragEnabled == false)
                return;

            // Converts the screen point into the main canvas's local space using its world camera,
            // then back to world space to place the copy.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(
                WindowManager.MainCanvas.transform as RectTransform,
                eventData.position,
                WindowManager.MainCanvas.worldCamera,
                out lastSavedPos);

            draggableButton.transform.position =
                WindowManager.MainCanvas.transform.TransformPoint(lastSavedPos);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            // The null check covers drags that began outside a drag area, where no copy was
            // created.
            if (draggableButton != null)
            {
                draggableButton.DisableRaycast(true);
                UIFactory.Buttons.ReleaseButton(draggableButton);
                draggableButton = null;
            }
        }
    }
}
