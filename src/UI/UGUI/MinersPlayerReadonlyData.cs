/*
 * Holds the player's read-only miner data.
 */
using System;

namespace UI.UGUI
{
    public class MinersPlayerReadonlyData
    {
        public string[] boughtMiners;
        public string activeMinerId;

        public long refreshTime;
        /// <summary>
        /// The stored value is milliseconds, converted by ToDateTimeFromJavaMilliseconds.
        /// </summary>
        public DateTime RefreshTime => refreshTime.ToDateTimeFromJavaMilliseconds();

        public bool discount;
    }
}
