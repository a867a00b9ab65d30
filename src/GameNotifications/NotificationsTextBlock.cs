/*
 * Holds a pair of localization keys, one for the title and one for the message, that
 * NotificationsTextCollection resolves into display text.
 */
namespace GameNotifications
{
    public class NotificationsTextBlock
    {
        public string Title { get; set; }
        public string Message { get; set; }

        public NotificationsTextBlock(string notificationTitle, string notificationMessage)
        {
            this.Title = notificationTitle;
            this.Message = notificationMessage;
        }
    }
}
