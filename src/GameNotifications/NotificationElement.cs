/*
 * Plain pair of a delivery time and a notification type, the unit Notification stores, sorts by
 * time and cancels by type.
 */
using System;

namespace GameNotifications
{
    public class NotificationElement
    {
        public DateTime NotificationTime { get; set; }
        public NotificationTypes NotificationType { get; set; }

        public NotificationElement(DateTime notificationTime, NotificationTypes notificationType)
        {
            NotificationTime = notificationTime;
            NotificationType = notificationType;
        }
    }
}
