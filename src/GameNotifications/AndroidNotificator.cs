/*
 * Schedules and cancels Android local notifications by calling static methods on a Java
 * notification manager class through Unity's AndroidJavaClass bridge. Init cancels everything
 * already pending. ScheduleNotification turns an element's target time into a delay from now and
 * looks up the title and message by the notification type's integer value. That same integer is
 * passed on as the notification id. SendNotification then forwards everything, with icon names and
 * the activity class, to the Java "SetNotification" method.
 */
using System;
using UnityEngine;

namespace GameNotifications
{
    public class AndroidNotificator : Notification
    {
        /// <summary>
        /// Java class that receives the static SetNotification and CancelAll calls.
        /// </summary>
        private static string fullClassName = "net.agasper.unitynotification.UnityNotificationManager";
        private static string mainActivityClassName = "com.unity3d.player.UnityPlayerActivity";

        /// <summary>
        /// Passed to Java as its integer value; SendNotification defaults to Inexact, and
        /// ScheduleNotification does not override it.
        /// </summary>
        public enum NotificationExecuteMode
        {
            Inexact,
            Exact,
            ExactAndAllowWhileIdle
        }

        public override void Init()
        {
            CancelAllNotifications();
        }

        protected override void ScheduleNotification(NotificationElement notificationElement)
        {
            // Negative when the target time has already passed; the int cast below drops the
            // fraction, so 90.7 seconds becomes 90.
            var TimeDifference = notificationElement.NotificationTime - System.DateTime.Now;
#pragma warning disable 0618
            SendNotification((int)notificationElement.NotificationType,
                (int)TimeDifference.TotalSeconds,
                NotificationsTextCollection.GetNotificationTitle((int)notificationElement.NotificationType),
                NotificationsTextCollection.GetNotificationMessage((int)notificationElement.NotificationType), (
                Color32) Color.white, sound: true,
                vibrate: true, lights: true, bigIcon: "");

#pragma warning restore 0618
        }

        private static void SendNotification(int id, long delay, string title, string message, Color32 bgColor,
            bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "",
            NotificationExecuteMode executeMode = NotificationExecuteMode.Inexact)
        {
            var notificationManager = new AndroidJavaClass(fullClassName);

            if (notificationManager != null)
            {
                bgColor = new Color(0.77f, 0.15f, 0.16f, 1f);

                // The delay is converted from seconds to milliseconds, so 90 becomes 90000. The
                // color's bytes are packed as red*65536 + green*256 + blue, so pure red (255,0,0)
                // becomes 16711680.
                notificationManager.CallStatic("SetNotification", id, delay*1000, title, message, message, sound ? 1 : 0,
                    vibrate ? 1 : 0, lights ? 1 : 0, "app_icon", "app_icon_transparent",
                    bgColor.r*65536 + bgColor.g*256 + bgColor.b,
                    (int) executeMode, mainActivityClassName);
            }
        }

        public override void CancelAllNotifications()
        {
            var notificationManager = new AndroidJavaClass(fullClassName);

            if (notificationManager != null)
            {
                notificationManager.CallStatic("CancelAll");
            }
        }
    }
}
