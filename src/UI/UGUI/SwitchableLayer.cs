/*
 * Layer choice with NotSetted at zero, Default at 10 and Alternative at 20.
 */
namespace UI.UGUI
{
    public enum SwitchableLayer
    {
        NotSetted = 0, 
        Default = 10,
        Alternative = 20
    }
}
