/*
 * Accepts drops onto a slot button and assigns the dragged item when both buttons are in the same
 * category.
 */
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UI.Buttons
{
    public class UIDropableAddedComponent : UIAddedComponentBase, IDropHandler
    {
        public void OnDrop(PointerEventData eventData)
        {
            // pointerDrag is the object where the drag began, so this is the source button rather
            // than the preview copy.
            var draggableButton = eventData.pointerDrag.GetComponent<IUIButton>();

            if (draggableButton == null)
                return;

            // Common and ability items go to equipment slots keyed by this slot's id. The type
            // checks are independent, so mismatched categories assign nothing.
            if (Button.Type.IsCommon() && draggableButton.Type.IsCommon()
                || Button.Type.IsAbility() && draggableButton.Type.IsAbility())
            {
                EquipmentSlotsController.instance.AddToSlot(draggableButton.Id, true, this.Button.Id);
            }


            if (Button.Type.IsConsumable() && draggableButton.Type.IsConsumable())
            {
                ConsumableItemsPanel.AssignSlot(draggableButton, Button);
            }


            if (Button.Type.IsPerk() && draggableButton.Type.IsPerk())
            {
                CharacterPerksPanel.AssignSlot(draggableButton, Button);
            }
        }
    }
}
