/*
 * Component with no behaviour of its own; it adds only its prefab's visuals to a button.
 */
using UI.UGUI;
using UnityEngine;

namespace UI.Buttons
{
    public class UIConsumableBorderComponent : UIComponentBase
    {
        public override void Release()
        {
        }

        protected override void InternalInit()
        {
        }
    }
}
