/*
 * UI component that decides whether a button may hold it, and that can refresh and release.
 */
namespace UI.Buttons
{
    public interface IUICommonComponent : IUIComponent
    {
        bool CanHaveComponent(IUIButton button);

        void Refresh();

        void Release();
    }
}
