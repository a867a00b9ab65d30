/*
 * How offer cooldown is handled; the zero value Unnown is the default.
 */
namespace UI.UGUI.Offers
{
    public enum CooldownPolicy
    {
        Unnown = 0,
        Consider = 1,
        IgnoreWithReset = 2
    }
}
