/*
 * Button component that can be switched into or out of a selected state.
 */
namespace UI.Buttons
{
    public interface IUISelectable : IUIComponent
    {
        void Select(bool value);
    }
}
