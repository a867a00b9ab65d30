/*
 * When GetUnlockState returns true, shows a lock overlay with the required level and switches the
 * owning button's visual state to Grayscaled. Otherwise it hides the overlay and switches the
 * state back to Normal.
 */
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Buttons
{
    public class UILockComponent : UIComponentBase
    {
        [SerializeField] private GameObject lockObject;
        [SerializeField] private Text lockText;

        public bool IsUnlockedForEquip
        {
            get
            {
                return GetUnlockState();
            }
        }

        public override void Refresh()
        {
            var unlocked = GetUnlockState();
            ActivateUI(unlocked);

            if (unlocked && gameplayItemInfo != null)
            {
                // The displayed level is requiredLevel plus one, so a stored 4 shows "5".
                lockText.SetTextSafe((gameplayItemInfo.requiredLevel + 1).ToString());
            }
        }

        public override void Release()
        {

        }

        protected override void InternalInit()
        {
            Refresh();
        }

        protected override void ActivateUI(bool activate)
        {
            lockObject.SetActiveSafe(activate);

            // The null-conditional calls let this run on buttons without a visual state
            // controller, and the change fades rather than applying instantly.
            Button?.VisualStateCtrl?.SetGraphicState(
                activate 
                    ? GraphicState.Grayscaled 
                    : GraphicState.Normal, false);
        }
    }
}
