/*
 * Declares UIHandler, which adds no members to Buttons.UIButtonBase.
 */
namespace UI.UGUI
{
    public class UIHandler : Buttons.UIButtonBase
    {
    }
}
