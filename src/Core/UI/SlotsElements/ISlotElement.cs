using System;

namespace Core.UI.SlotsElements
{
    /// <summary>
    /// A pressable slot of the battle UI; OnDown gets the slot's element name.
    /// </summary>
    public interface ISlotElement
    {
        event Action<string> OnDown;
    }
}
