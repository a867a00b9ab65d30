namespace Core.UI.SlotsElements
{
    /// <summary>
    /// The kinds of battle buttons that sit in slots.
    /// </summary>
    public enum SlotsButtonsType
    {
        Abilities,
        Consumables,
        Reinforcements
    }
}
