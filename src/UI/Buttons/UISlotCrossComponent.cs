/*
 * Toggles a cross image on non-consumable buttons through CrossActive. Its nullable backing field
 * ensures the first assignment, false in InternalInit, always reaches the image.
 */
using UI.UGUI;
using UnityEngine.UI;
using UnityEngine;

namespace UI.Buttons
{
    public class UISlotCrossComponent : UIComponentBase
    {
        [SerializeField] private Image slotCrossSprite;

        private bool? crossActive;
        public bool CrossActive
        {
            get { return crossActive == true; }
            set
            {
                if (crossActive.HasValue && crossActive == value)
                    return;

                crossActive = value;
                slotCrossSprite.EnableSafe(value);
            }
        }

        public void SetActiveCross(bool value)
        {
            CrossActive = value;
        }

        public override bool CanHaveComponent(IUIButton button)
        {
            return !button.Type.IsConsumable();
        }

        public override void Refresh()
        {
            // After initialization this self-assignment returns early, so Refresh leaves the image
            // as it is.
            CrossActive = CrossActive;
        }

        public override void Release()
        {

        }

        protected override void InternalInit()
        {
            CrossActive = false;
        }
    }
}
