using System.Collections.Generic;
using Core.GameLogic.ObjectModel;
using UnityEngine;

namespace Core.UI.SlotsElements
{
    /// <summary>
    /// Keeps the slot buttons by their type and element id, and tells of a press on one; joysticks are looked up in the scene
    /// on first use and kept while they live.
    /// </summary>
    public class SlotElementsManager : ISlotElementsManager
    {
        private readonly Dictionary<SlotsButtonsType, Dictionary<string, SlotButtonElement>> buttonsByType =
            new Dictionary<SlotsButtonsType, Dictionary<string, SlotButtonElement>>();

        private readonly Dictionary<JoysticksType, SlotJoystickElement> joysticks = new Dictionary<JoysticksType, SlotJoystickElement>();

        private SlotButtonElement ultimateButton;

        public event System.Action<SlotsButtonsType, string> OnButtonDown;

        /// <summary>
        /// A later button for the same id replaces the earlier one.
        /// </summary>
        public void SetButtonSlotByType(SlotButtonElement slotElement, SlotsButtonsType type, string elementId)
        {
            if (slotElement == null)
            {
                Debug.LogError($"Null slot button for {type} {elementId}");
                return;
            }

            if (!buttonsByType.TryGetValue(type, out var buttons))
            {
                buttons = new Dictionary<string, SlotButtonElement>();
                buttonsByType[type] = buttons;
            }

            slotElement.SetElementName(elementId);
            buttons[elementId] = slotElement;
            slotElement.OnDown -= OnSlotDown;
            slotElement.OnDown += OnSlotDown;
        }

        private void OnSlotDown(string elementId)
        {
            foreach (var buttons in buttonsByType)
            {
                if (buttons.Value.ContainsKey(elementId))
                {
                    OnButtonDown?.Invoke(buttons.Key, elementId);
                }
            }
        }

        /// <summary>The ultimate's slot, whose press tells of its ability like an ability slot's.</summary>
        public void SetUltimateButton(SlotButtonElement slotElement)
        {
            ultimateButton = slotElement;
            SetButtonSlotByType(slotElement, SlotsButtonsType.Abilities, slotElement.ElementName);
        }

        public SlotJoystickElement GetJoystickByType(JoysticksType type)
        {
            if (joysticks.TryGetValue(type, out var joystick) && joystick != null)
                return joystick;

            foreach (var sceneJoystick in Object.FindObjectsOfType<SlotJoystickElement>())
            {
                if (sceneJoystick.JoystickType == type)
                {
                    joysticks[type] = sceneJoystick;
                    return sceneJoystick;
                }
            }

            return null;
        }
    }
}
