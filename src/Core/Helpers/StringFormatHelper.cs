using System;

namespace Core.Helpers
{
    public static class StringFormatHelper
    {
        public static string TimeSpanToString(TimeSpan span)
        {
            return IntOfTimeToString((int) span.TotalHours) + ":" + IntOfTimeToString(span.Minutes) + ":" + IntOfTimeToString(span.Seconds);
        }

        public static string IntOfTimeToString(int value)
        {
            return value >= 10 ? value.ToString() : $"0{value}";
        }

        public static string TimeSpanToStringWithDays(TimeSpan span)
        {
            var days = (int) (span.TotalHours / 24);
            var hours = (int) (span.TotalHours - 24 * days);
            
            return (days > 0 ? $"{days} {(global::UI.UGUI.Localization.Get("common_days_short"))} " : "") +
                IntOfTimeToString(hours) + ":" +
                IntOfTimeToString(span.Minutes) + ":" +
                IntOfTimeToString(span.Seconds);
        }

        public static string TimeSpanForGay(this TimeSpan span, bool showZerows = false, uint maxPartsCount = 2)
        {
            var validDays = false;

            uint currentValidParts = 0;
            string retText = "";
            var days = (int) (span.TotalHours / 24);
            var hours = (int) (span.TotalHours - 24 * days);

            if (days > 0 || validDays && showZerows)
            {
                if (currentValidParts < maxPartsCount)
                {
                    retText += $"{days}{(global::UI.UGUI.Localization.Get("common_days_small"))} ";
                    validDays = true;
                    currentValidParts++;
                }
            }

            if (hours > 0 || validDays && showZerows)
            {
                if (currentValidParts < maxPartsCount)
                {
                    retText += $"{hours}{(global::UI.UGUI.Localization.Get("common_hour_small"))} ";
                    validDays = true;
                    currentValidParts++;
                }
            }

            if (span.Minutes > 0 || validDays && showZerows)
            {
                if (currentValidParts < maxPartsCount)
                {
                    retText += $"{span.Minutes}{(global::UI.UGUI.Localization.Get("common_minute_small"))} ";
                    validDays = true;
                    currentValidParts++;
                }
            }

            if (span.Seconds > 0 || validDays && showZerows)
            {
                if (currentValidParts < maxPartsCount)
                {
                    retText += $"{span.Seconds}{(global::UI.UGUI.Localization.Get("common_second_small"))} ";
                    validDays = true;
                    currentValidParts++;
                }
            }

            return retText;
        }
    }
}
