/*
 * Names the two battle joysticks; SlotElementsManager finds each in the scene by this value.
 */
namespace Core.UI.SlotsElements
{
    public enum JoysticksType
    {
        MovementJoystick,
        AttackJoystick
    }
}
