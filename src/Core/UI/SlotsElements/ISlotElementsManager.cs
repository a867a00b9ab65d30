using System;
using Core.GameLogic.ObjectModel;

namespace Core.UI.SlotsElements
{
    /// <summary>
    /// The battle UI's slot buttons and joysticks, found by their type.
    /// </summary>
    public interface ISlotElementsManager
    {
        /// <summary>
        /// Puts the button in a slot of that type, standing for the element with that PlayFab id.
        /// </summary>
        void SetButtonSlotByType(SlotButtonElement slotElement, SlotsButtonsType type, string elementId);

        void SetUltimateButton(SlotButtonElement slotElement);

        /// <summary>
        /// A slot button is pressed: its type and the PlayFab id of what it stands for.
        /// </summary>
        event Action<SlotsButtonsType, string> OnButtonDown;

        /// <summary>
        /// The joystick of that type in the scene, or null when there is none.
        /// </summary>
        SlotJoystickElement GetJoystickByType(JoysticksType type);
    }
}
