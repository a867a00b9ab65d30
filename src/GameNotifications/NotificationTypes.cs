namespace GameNotifications
{
    /// <summary>
    /// The value is the notification's id and its index in NotificationsTextCollection, so the
    /// order follows that collection.
    /// </summary>
    public enum NotificationTypes
    {
        DailyReward,
        RewardChest,
        VisitLongEnough,
        FirstItemCrafted,
        LastItemsCrafted
    }
}
