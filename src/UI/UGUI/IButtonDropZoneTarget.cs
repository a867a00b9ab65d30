/*
 * Receiver that places a dropped button into the numbered slot.
 */
using UI.Buttons;

namespace UI.UGUI
{
    public interface IButtonDropZoneTarget
    {
        void AssignButton(int slotId, IUIButton assignButton);
    }
}
