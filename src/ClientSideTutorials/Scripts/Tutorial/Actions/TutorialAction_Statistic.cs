/*
 * Sends a GameAnalytics design event when submitEvent is set. The event name comes from eventName,
 * and when timeAsParametr is set, the game's total elapsed time from Game.InGameTime is attached
 * as the event's numeric value.
 */
using UnityEngine;
using static Core.SharedSingletons;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
    public class TutorialAction_Statistic : TutorialAction
    {
        public bool submitEvent;
        public string eventName;
        public bool timeAsParametr;

        public override void StartAction()
        {
            if (submitEvent)
            {
                if (timeAsParametr)
                {
                    // The elapsed time is read at the moment the step runs, so the value records
                    // when in the match this step was reached.
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent(eventName, Core.SharedSingletons.Game.InGameTime.TotalGameTime);
                }
                else
                {
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent(eventName);
                }
            }
        }
    }
}
