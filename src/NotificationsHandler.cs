/*
 * Holds one globally reachable handler: the first instance to run Start claims the static
 * Instance. On destruction it tears down its device notification if one exists, and it clears
 * Instance only when it owns it.
 */
using System;
using GameNotifications;
using UnityEngine;

public class NotificationsHandler : MonoBehaviour
{
    public static NotificationsHandler Instance { get; private set; }

    private Notification deviceNotification = null;

    private void Start()
    {
        // A later instance leaves Instance unchanged, so the first one to start keeps it until it
        // is destroyed.
        if (Instance == null)
            Instance = this;
    }

    public void SubscribeToNotifications()
    {
    }

    public void UnsubscribeForNotifications()
    {
    }

    public void OnApplicationResume()
    {
    }

    public void OnApplicationPause(bool pauseStatus)
    {
    }

    public void OnDestroy()
    {
        if (deviceNotification != null)
            deviceNotification.OnDestroy();

        // The identity check stops a second handler's destruction from clearing the reference that
        // another handler still holds.
        if (Instance == this)
            Instance = null;
    }

    void OnWorkshopPlayerDataUpdated()
    {
    }


    #region NOTIFICATIONS
    public void ScheduleDailyRewardNotification(TimeSpan timeToActivate)
    {
    }
    
    public void ScheduleChestNotification(TimeSpan timeToActivate, int chestsCount)
    {
    }

    public void ScheduleWhileVisitNotification()
    {
    }

    public void ScheduleFirstItemAreCraftedNotification(double secondsToEnd)
    {
    }

    public void ScheduleLastItemsAreCraftedNotification(double secondsToEnd)
    {
    }

    public void RemoveCraftedItemsNotifications()
    {
    }
    
    #endregion

}
