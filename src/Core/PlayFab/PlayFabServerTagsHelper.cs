/*
 * Builds the tag filter sent when asking PlayFab for game servers. Every request filters on the
 * server version, the current region and OpenForConnect=True. The waiting-group and in-game modes
 * also add a cohort index, computed from level and rank, and the match type when one is given. The
 * empty-server mode adds nothing more; unknown modes are logged and keep only the base tags. All
 * tags go into one container inside the Includes list of the returned CollectionFilter.
 */
using Core.CohortsSettings;
using Core.Matchmaking;
using SolleTia.BackEnd;
using System.Collections.Generic;
using PlayFab.ClientModels;

namespace Core.PlayFab
{
    public class PlayFabServerTagsHelper
    {
        public static CollectionFilter GetGamesRequestTagFilter(PlayFabGameMode playFabGameMode, MatchType? matchType)
        {
            Dictionary<string, string> filterTags = new Dictionary<string, string>
            {
                {"ServerVersion", Client.Settings.PlayFabConnectionData.ServerVersion}, // Не +1, для публичной и закрытой сборок версия должна быть одинаковой
                {"GameServersRegion", Client.RegionInfoController.CurrentRegion},
                {"OpenForConnect", "True"}
            };

            switch (playFabGameMode)
            {
                //для этих игровых режимов ставим фильтры по:
                //CohortIndex
                //MatchType
                case PlayFabGameMode.WaitGroupServer:
                case PlayFabGameMode.InGame2:
                case PlayFabGameMode.InGame6:
                case PlayFabGameMode.InGame8:
                    // Solo players are matched on their own level and rank. In a group, the
                    // group's highest level and highest full rank replace them, so the cohort
                    // follows the strongest member.
                    var maxLevel = PlayFabUserInfoCtrl.currentLevel;
                    var maxRank = Assets.Scripts.UI.ResultScreen.UIRankTools.RankFromFullRankValue(PlayFabUserInfoCtrl.rank);

                    if (Client.MatchGroupController.IsInGroup)
                    {
                        maxLevel = Client.MatchGroupController.GetMaxLevel();
                        maxRank = Assets.Scripts.UI.ResultScreen.UIRankTools.RankFromFullRankValue(Client.MatchGroupController.GetMaxFullRank());
                    }

                    var cohortForMaxLevelAndRank = Client.Settings.CohortsConfig.GetCohortBuyLevelAndRank(maxLevel, maxRank);
                    var cohortIndex = Client.Settings.CohortsConfig.GetCohortIndex(cohortForMaxLevelAndRank);

                    filterTags.Add("CohortIndex", cohortIndex.ToString());
                    
                    // Without a matchType no MatchType tag is added, so the match type does not
                    // narrow the request.
                    if (matchType != null)
                    {
                        filterTags.Add("MatchType", matchType.Value.ToString());
                    }
                    
                    break;

                //для этих игровых режимов фильтры не накладываем
                case PlayFabGameMode.EmptyServer:
                    break;
                default:
                    // Unknown modes fall through with only the version, region and open tags.
                    Debug.LogError($"unnown PlayFabGameMode in tag generation: {playFabGameMode}");
                    break;
            }

            var filterTag = new Container_Dictionary_String_String { Data = filterTags };

            var requestFilter = new CollectionFilter
            {
                Includes = new List<Container_Dictionary_String_String>{ filterTag}
            };
            
            return requestFilter;
        }
    }
}
