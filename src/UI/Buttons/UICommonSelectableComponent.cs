/*
 * Toggles a selection highlight image that follows the button's selected state.
 */
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Buttons
{
    public class UICommonSelectableComponent : UIComponentBase, IUISelectable
    {
        [SerializeField] private Image selectionSprite;

        /// <summary>
        /// Nullable so the first assignment, even of false, differs from the stored value and
        /// applies the sprite state.
        /// </summary>
        private bool? selection;

        public bool Selected
        {
            get => selection ?? false;
            set
            {
                if (selection == value)
                    return;

                selection = value;

                selectionSprite.EnableSafe(value);
            }
        }

        public void Select(bool value)
        {
            Selected = value;
        }

        public override void Refresh()
        {
            // Once InternalInit has set a value, this reassignment leaves the sprite unchanged.
            Selected = Selected;
        }

        public override void Release()
        {
        }

        protected override void InternalInit()
        {
            Selected = false;
        }
    }
}
