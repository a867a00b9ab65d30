/*
 * Static extension helpers map the game's match types to PlayFab game modes. They also sort each
 * PlayFab game mode into a running match or a waiting server, and say whether its lobby starts
 * visible. ServerInfoExtensions.HasValidInGameMatchType uses IsInGamePlayFabGameMode to judge the
 * current lobby. Enum values a switch does not list are logged as errors and yield false, null or
 * EmptyServer instead of throwing.
 */
using Core.PlayFab;
using PlayFab;
using PlayFab.ClientModels;

namespace Core.Matchmaking
{
    public static class MatchTypeExtensions
    {
        public static MatchType[] SortedMatchTypes = {MatchType.DeathMatch, MatchType.Captured, MatchType.WaterDefence};

        /// <summary>
        /// InGame2, InGame6 and InGame8 count as a running match. EmptyServer and WaitGroupServer
        /// do not, and any other value logs an error and also returns false.
        /// </summary>
        public static bool IsInGamePlayFabGameMode(this PlayFabGameMode playFabGameMode)
        {
            switch (playFabGameMode)
            {
                case PlayFabGameMode.InGame2:
                case PlayFabGameMode.InGame6: 
                case PlayFabGameMode.InGame8:
                    return true;
                case PlayFabGameMode.EmptyServer:
                case PlayFabGameMode.WaitGroupServer:
                    return false;
                default:
                    Debug.LogError($"Not implemented PlayFabGameMode type: {playFabGameMode}");
                    return false;
            }
        }
        
        public static bool PlayFabLobbyDefaultVisibility(this PlayFabGameMode matchType)
        {
            switch (matchType)
            {
                case PlayFabGameMode.EmptyServer:
                case PlayFabGameMode.WaitGroupServer:
                    return true;
                case PlayFabGameMode.InGame2: 
                case PlayFabGameMode.InGame6:
                case PlayFabGameMode.InGame8:
                    return false;
                default:
                    Debug.LogError($"Can't get default visibility for PlayFabGameMode: {matchType}");
                    return false;
            }
        }

        /// <summary>
        /// The cohort check runs first and overrides matchType: a cohort with PlayVsBotsInOneTeam
        /// set always gets InGame2. Otherwise DeathMatch and WaterDefence give InGame6 and Captured
        /// gives InGame8, so Captured with a null cohort returns InGame8.
        /// </summary>
        public static PlayFabGameMode PlayFabGameModeForMatchType(this MatchType matchType, CohortsSettings.Cohort cohort = null)
        {
            if (cohort != null && cohort.PlayVsBotsInOneTeam)
            {
                // A team size other than 2 is only logged; InGame2 is still returned.
                if(cohort.OneTeamUsersCount != 2)
                    Debug.LogErrorMatchMaking("Now matchmaking only for 2 players in one team!");
                return PlayFabGameMode.InGame2;
            }
            
            switch (matchType)
            {
                case MatchType.DeathMatch:
                case MatchType.WaterDefence:
                    return PlayFabGameMode.InGame6;
                case MatchType.Captured:
                    return PlayFabGameMode.InGame8;
            }
            
            Debug.LogError($"It's wrong convertation for: {matchType}");
            return PlayFabGameMode.EmptyServer;
        }

        /// <summary>
        /// A null request gives [] because the null-conditional yields null and string
        /// concatenation treats null as empty.
        /// </summary>
        public static string MatchmakeRequestDebugLog(this MatchmakeRequest request)
        {
            return "[" + request?.GameMode + "]";
        }
        
        /// <summary>
        /// Captured is reported as CapturePoint and the other two by their own names. Unlisted
        /// values return null, which callers must handle.
        /// </summary>
        public static string MatchTypeToString(this MatchType matchType)
        {
            switch (matchType)
            {
                case MatchType.DeathMatch:
                    return "DeathMatch";
                case MatchType.Captured:
                    return "CapturePoint";
                case MatchType.WaterDefence:
                    return "WaterDefence";
            }

            return null;
        }
        
        /// <summary>
        /// Flattens the key/value pairs of every Includes container into one line, skipping null
        /// containers' Data. For Data {a: 1, b: 2} the result is Filters: a:1|b:2|.
        /// </summary>
        private static string CollectionFilterDebugLog(CollectionFilter filter)
        {
            if (filter == null)
                return "Filters: null";

            string result = "Filters: ";
            if (filter.Includes != null)
            {
                foreach (var filterContainer_Dictionary_String_String in filter.Includes)
                {
                    if (filterContainer_Dictionary_String_String.Data != null)
                    {
                        foreach (var data in filterContainer_Dictionary_String_String.Data)
                        {
                            result += data.Key + ":" + data.Value + "|";
                        }
                    }
                }
            }

            return result;
            
        }
    }
}
