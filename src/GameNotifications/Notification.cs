/*
 * Keeps a time-sorted list of pending game notifications and hands them to a platform backend only
 * when the app is suspended. AddNotification replaces any entry of the same type, shifts its time
 * into the allowed daytime hours, re-sorts the list and drops entries that crowd each other. The
 * lifecycle hooks then cancel everything at the platform and, on pause or destroy, reschedule the
 * entries still in the future. Subclasses supply ScheduleNotification, CancelAllNotifications and
 * Init.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GameNotifications
{
    public abstract class Notification
    {
        /// <summary>
        /// Entries closer than this many minutes (two hours) to their neighbour are thinned out by
        /// AccumulateNotifications.
        /// </summary>
        private float accumulationsMinutes = 2 * 60;
        /// <summary>
        /// Allowed delivery hours: TransferNotificationDate moves anything before hour 10 or after
        /// hour 21 to 10 o'clock.
        /// </summary>
        private int dayTime = 10;
        private int nightTime = 21;

        protected List<NotificationElement> notifications = new List<NotificationElement>();

        protected abstract void ScheduleNotification(NotificationElement notificationElement);

        public abstract void CancelAllNotifications();

        public abstract void Init();

        public void Unsubscribe()
        {
            CancelAllNotifications();
            notifications.Clear();
        }

        public void OnApplicationResume()
        {
            UpdateRouting(false);
        }

        public void OnApplicationPause(bool pauseStatus)
        {
            UpdateRouting(pauseStatus);
        }

        public void OnDestroy()
        {
            UpdateRouting(true);
        }

        protected virtual void UpdateRouting(bool isSuspend)
        {
            // Platform notifications are always cleared first, so on resume nothing stays
            // scheduled while the list itself is kept for the next suspend.
            CancelAllNotifications();

            if (isSuspend)
                for (int i = 0; i < notifications.Count; i++)
                {
                    // Entries already in the past are skipped but stay in the list.
                    if (notifications[i].NotificationTime > System.DateTime.Now)
                    {
                        ScheduleNotification(notifications[i]);
                    }
                }
        }

        private void AccumulateNotifications()
        {
            // Scans adjacent pairs of the sorted list; when two are less than accumulationsMinutes
            // apart the earlier one's type is removed and the scan restarts, e.g. entries at 10:00
            // and 11:30 are 90 minutes apart, so 10:00 goes and 11:30 stays.
            for (int i = 0; i < notifications.Count - 1; i++)
            {
                if (System.Math.Abs(notifications[i].NotificationTime.Subtract(notifications[(i + 1)].NotificationTime).TotalMinutes) < accumulationsMinutes)
                {
                    CancelNotification((int)notifications[i].NotificationType);
                    AccumulateNotifications();
                    return;
                }
            }
        }

        public void AddNotification(DateTime scheduleTime, NotificationTypes notificationType)
        {
            // Removing the old entry of this type first keeps at most one entry per type in the
            // list.
            CancelNotification((int)notificationType);

            scheduleTime = TransferNotificationDate(scheduleTime);
            notifications.Add(new NotificationElement(scheduleTime, notificationType));
            // Sorting must happen before AccumulateNotifications, which only compares neighbours.
            notifications = notifications.OrderBy(e => e.NotificationTime).ToList();

            AccumulateNotifications();
        }

        /// <summary>
        /// Debug helper that logs every entry with its localized title and message, each line
        /// prefixed by startPattern.
        /// </summary>
        private void ShowAllNotifications(string startPattern = "")
        {
            for (int i = 0; i < notifications.Count; i++)
            {
                Debug.Log(string.Format("{0}{1} notification at {2}, notification title = {3}, notification message = {4}",
                                        startPattern, notifications[i].NotificationType.ToString(), notifications[i].NotificationTime,
                                        NotificationsTextCollection.GetNotificationTitle((int)notifications[i].NotificationType),
                                        NotificationsTextCollection.GetNotificationMessage((int)notifications[i].NotificationType)));
            }
        }

        public void CancelNotification(int id)
        {
            for (int i = 0; i < notifications.Count; i++)
            {
                if ((int)notifications[i].NotificationType == Convert.ToInt32(id))
                {
                    notifications.Remove(notifications[i]);
                    // Stepping back after a removal keeps the element that slid into this index
                    // from being skipped.
                    i--;
                }
            }
        }

        private DateTime TransferNotificationDate(DateTime notificationTime)
        {
            // Hours 22 and 23 roll to the next day at 10 with minutes and seconds kept, e.g. 23:15
            // becomes 10:15 the following morning; hour 21 is left alone.
            if (notificationTime.Hour > nightTime)
            {
                notificationTime = notificationTime.AddDays(1);
                notificationTime = new DateTime(notificationTime.Year,
                                                notificationTime.Month,
                                                notificationTime.Day,
                                                dayTime,
                                                notificationTime.Minute,
                                                notificationTime.Second);
            }

            // Early-morning times stay on the same day, e.g. 03:40 becomes 10:40; a time moved by
            // the branch above already has hour 10 and passes through.
            if (notificationTime.Hour < dayTime)
            {
                notificationTime = new DateTime(notificationTime.Year,
                                                notificationTime.Month,
                                                notificationTime.Day,
                                                dayTime,
                                                notificationTime.Minute,
                                                notificationTime.Second);
            }

            return notificationTime;
        }
    }
}
