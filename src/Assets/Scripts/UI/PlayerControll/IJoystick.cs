namespace Assets.Scripts.UI.PlayerControll
{
    /// <summary>
    /// A battle joystick as the battle UI hands it out.
    /// </summary>
    public interface IJoystick
    {
    }
}
