/*
 * Shows a selection state on a button by switching between two groups of graphics and tweening the
 * button's scale up when selected. The nullable backing field makes the first assignment always
 * apply. Because of that, InternalInit's Select(false) sets up the visuals even though false is
 * also the default reading.
 */
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Buttons
{
    public class UIConsumableSelectableComponent : UIComponentBase, IUISelectable
    {
        [SerializeField] private float selectedScale = 1.1f;
        [SerializeField] private Graphic[] unselectedObjects;
        [SerializeField] private Graphic[] selectedObjects;
        
        private bool? selection;
        public bool Selected
        {
            // An unset selection reads as not selected.
            get => selection == true;
            set
            {
                if (selection.HasValue && selection == value) return;

                selection = value;
                UpdateSelection();

                // Tweens over 0.2 seconds to selectedScale on every axis (1.1 by default) when
                // selected, or back to one when not.
                if (Button.gameObject != null)
                    UGUI.ScaleTweenerReplace.Begin(Button.gameObject, 0.2f, value ? Vector3.one * selectedScale : Vector3.one);
            }
        }

        public void Select(bool value)
        {
            Selected = value;
        }

        public override void Release()
        {
        }

        protected override void InternalInit()
        {
            Select(false);
        }

        public override void Refresh()
        {
            // Reassigning the same value returns early once a value is set, so Refresh only
            // applies visuals when no selection was ever made.
            Selected = Selected;
        }

        private void UpdateSelection()
        {
            foreach (var graphic in unselectedObjects)
                if (graphic)
                    graphic.EnableSafe(!Selected);

            foreach (var graphic in selectedObjects)
                if (graphic)
                    graphic.EnableSafe(Selected);
        }

    }
}
