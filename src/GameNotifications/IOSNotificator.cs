/*
 * Concrete notification backend whose Init only calls CancelAllNotifications, so any pending
 * platform notifications are cleared before use.
 */
namespace GameNotifications
{
    public class IOSNotificator : Notification
    {
        public override void Init()
        {
            CancelAllNotifications();
        }

        protected override void ScheduleNotification(NotificationElement notificationElement)
        {
        }

        public override void CancelAllNotifications()
        {
        }
    }
}
