using System;
using SolleTia.BackEnd;

namespace ClientMigration.PunishSystem
{
    /// <summary>
    /// The matchmaking penalty: until PenaltyDate the player may not start a match. The back end
    /// decides the penalty; this keeps its end date.
    /// </summary>
    public class MatchingPunishManager
    {
        public DateTime PenaltyDate { get; private set; }

        public bool IsPunished => PenaltyDate > DateTime.Now;

        public void UpdatePenaltyDate(int durationSeconds)
        {
            PenaltyDate = DateTime.Now.AddSeconds(durationSeconds);
        }

        /// <summary>Leaving a match before its end is reported by the server; this asks the back end for the in-game ban that follows.</summary>
        public void SetPunishmentOnExitNotFinishedGame()
        {
            PlayFabBanCtrl.GetPlayerReportState(PlayFabFriendsCtrl.ReportType.IngameReport);
        }
    }
}
