/*
 * Component that only weapon buttons can have; it does no work of its own on init or release.
 */
using UI.UGUI;

namespace UI.Buttons
{
    public class UISubstrateComponent : UIComponentBase
    {
        public override bool CanHaveComponent(IUIButton button)
        {
            return button.Type.IsWeapon();
        }

        public override void Release()
        {
        }

        protected override void InternalInit()
        {

        }
    }
}
