/*
 * Maps a notification type, given as its integer value, to localized title and message strings by
 * indexing a fixed table of localization keys and passing the chosen key to Localization.Get.
 */
using UI.UGUI;

namespace GameNotifications
{
    public class NotificationsTextCollection
    {
        /// <summary>
        /// Order matters: the position in this array is the id callers pass, so ids outside 0 to 4
        /// throw IndexOutOfRangeException.
        /// </summary>
        private static NotificationsTextBlock[] notificationsTextCollection =
        {
            new NotificationsTextBlock("daily_reward_notification_message", "daily_reward_notification_message"),
            new NotificationsTextBlock("reward_chest_notification_message", "reward_chest_notification_message"),
            new NotificationsTextBlock("visit_long_enought_notification_title", "visit_long_enought_notification_title"),
            new NotificationsTextBlock("workshop_item_crafted_notification_message", "workshop_item_crafted_notification_message"),
            new NotificationsTextBlock("workshop_item_crafted_notification_message", "workshop_item_crafted_notification_message")
        };

        public static string GetNotificationTitle(int id)
        {
            return Localization.Get(notificationsTextCollection[id].Title, true);
        }

        public static string GetNotificationMessage(int id)
        {
            return Localization.Get(notificationsTextCollection[id].Message, true);
        }
    }
}
