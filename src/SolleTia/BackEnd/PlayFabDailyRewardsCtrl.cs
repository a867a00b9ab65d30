using System;

namespace SolleTia.BackEnd
{
    /// <summary>
    /// Daily rewards renew once a day, at midnight of the server's (UTC) clock.
    /// </summary>
    public static class PlayFabDailyRewardsCtrl
    {
        /// <summary>
        /// Time left until the next midnight of the server clock.
        /// </summary>
        public static TimeSpan GetNextRewardTimeSpan()
        {
            DateTime serverTime = PlayFabCtrl.ServerTime;

            return serverTime.Date.AddDays(1) - serverTime;
        }
    }
}
