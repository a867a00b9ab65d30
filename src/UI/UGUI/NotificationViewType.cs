/*
 * A callback taking a bool result, plus four notification view kinds: info, warning, error and
 * yes/no action.
 */
namespace UI.UGUI
{
    public delegate void NotificationViewCallback(bool result);

    public enum NotificationViewType
    {
        InfoNotificationView,
        WarningNotificationView,
        ErrorNotificationView,
        YesNoActionView
    }
}
