// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK): records the design events it is given, and sends nothing.
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public class DesignEvent
        {
            public DesignEvent(string eventName, float? value)
            {
                EventName = eventName;
                Value = value;
            }

            public string EventName { get; }

            public float? Value { get; }
        }

        /// <summary>Every design event recorded so far, in order.</summary>
        public static readonly List<DesignEvent> RecordedDesignEvents = new List<DesignEvent>();

        public static void NewDesignEvent(string eventName)
        {
            RecordedDesignEvents.Add(new DesignEvent(eventName, null));
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            RecordedDesignEvents.Add(new DesignEvent(eventName, eventValue));
        }
    }
}
