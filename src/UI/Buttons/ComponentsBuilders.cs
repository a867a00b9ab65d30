/*
 * Chooses which components a newly created button receives, based on its creation type.
 * UIButtonsBuilder maps ButtonCreationSettings.CreationType to one of four static builder
 * instances. Each builder calls TryCreateComponent for parts cloned from config prefabs and
 * TryCreateAddedComponent for behaviours attached to the button's own GameObject. Grid buttons get
 * the fullest set, including click and drag handling. Slot buttons get click and drop handling
 * instead of drag, and the two preview builders add only display parts. A TryCreateComponent call
 * can still add nothing, because the extension skips types that have no configured prefab or whose
 * CanHaveComponent check fails.
 */
using UnityEngine;

namespace UI.Buttons
{
    public class GridButtonsBuilder : IButtonsBuilder
    {
        public void ConfigureButton(IUIButton createdButton)
        {
            createdButton.TryCreateComponent<UICommonSelectableComponent>();
            createdButton.TryCreateComponent<UIConsumableSelectableComponent>();
            createdButton.TryCreateComponent<UIConsumablesCounterComponent>();
            createdButton.TryCreateComponent<UILevelComponent>();
            createdButton.TryCreateComponent<UILockComponent>();
            createdButton.TryCreateComponent<UIBuyableComponent>();
            createdButton.TryCreateComponent<UITimerComponent>();
            createdButton.TryCreateComponent<UIBorderComponent>();
            // Added components are attached to the button's own GameObject instead of being cloned
            // from a config prefab, so the button's item type does not limit them.
            createdButton.TryCreateAddedComponent<UIClickableAddedComponent>();
            createdButton.TryCreateAddedComponent<UIDraggableAddedComponent>();
        }
    }

    public class PreviewWithQualityBuilder : IButtonsBuilder
    {
        public void ConfigureButton(IUIButton createdButton)
        {
            createdButton.TryCreateComponent<UIBorderComponent>();
            createdButton.TryCreateComponent<UIConsumableBorderComponent>();
        }
    }

    public class SimplePreviewBuilder : IButtonsBuilder
    {
        public void ConfigureButton(IUIButton createdButton)
        {
            createdButton.TryCreateComponent<UISubstrateComponent>();
        }
    }

    public class SlotButtonsBuilder : IButtonsBuilder
    {
        public void ConfigureButton(IUIButton createdButton)
        {
            createdButton.TryCreateComponent<UISlotCrossComponent>();
            createdButton.TryCreateComponent<UIBorderComponent>();
            createdButton.TryCreateComponent<UIConsumableSelectableComponent>();
            createdButton.TryCreateComponent<UIConsumablesCounterComponent>();
            createdButton.TryCreateAddedComponent<UIClickableAddedComponent>();
            // Slot buttons handle drops instead of starting drags, so they act as targets for
            // items dragged from elsewhere.
            createdButton.TryCreateAddedComponent<UIDropableAddedComponent>();
        }
    }


    public class UIButtonsBuilder
    {
        /// <summary>
        /// The builders hold no state, so one static instance of each is shared by every
        /// UIButtonsBuilder.
        /// </summary>
        private static IButtonsBuilder gridButtonsBuilder = new GridButtonsBuilder();
        private static IButtonsBuilder slotButtonsBuilder = new SlotButtonsBuilder();
        private static IButtonsBuilder simplePreviewButtonsBuilder = new SimplePreviewBuilder();
        private static IButtonsBuilder previewWithQualityButtonsBuilder = new PreviewWithQualityBuilder();

        public void ConfigureButton(ButtonCreationSettings creationSettings, IUIButton createdButton)
        {
            // GetButtonBuilder as written always returns a builder, so this call always configures
            // the button.
            GetButtonBuilder(creationSettings)?.ConfigureButton(createdButton);
        }

        private IButtonsBuilder GetButtonBuilder(ButtonCreationSettings creationSettings)
        {
            switch (creationSettings.CreationType)
            {
                case ButtonCreationType.GridButton:
                    return gridButtonsBuilder;
                case ButtonCreationType.SimplePreview:
                    return simplePreviewButtonsBuilder;
                case ButtonCreationType.SlotButton:
                    return slotButtonsBuilder;
                case ButtonCreationType.PreviewWithQuality:
                    return previewWithQualityButtonsBuilder;
                // Any creation type without its own case falls back to the simple preview set, so
                // a new enum value gets only a substrate until a case is added.
                default:
                    return simplePreviewButtonsBuilder;
            }
        }
    }
}
