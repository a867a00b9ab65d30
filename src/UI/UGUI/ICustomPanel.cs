/*
 * Panel hooks for custom enable and disable notifications.
 */
namespace UI.UGUI
{
    public interface ICustomPanel
    {
        void OnCustomEnable();

        void OnCustomDisable();
    }
}
