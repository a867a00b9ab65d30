/*
 * Callback signature that receives a NotificationViewHandler when it closes.
 */
namespace UI.UGUI
{
    public delegate void OnNotificationHandlerClose(NotificationViewHandler handler);
}
