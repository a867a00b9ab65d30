/*
 * Localizes a message key and shows it in an info window.
 */
using UI.UGUI;

public class UIAlertView
{
    public static void ShowNotification(string message)
    {
        NotificationViewManager.ShowInfoWindow(Localization.Get(message));
    }
}
