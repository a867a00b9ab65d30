/*
 * Searches for a game when the player is alone and not connected to a server, choosing a target
 * game mode on each attempt. A custom game always targets EmptyServer. With a requested match
 * type, attempts alternate between that type's mode and EmptyServer. Without one, a random
 * not-yet-tried mode from the player's cohort is picked, falling back to EmptyServer once every
 * mode has been tried. Between attempts it waits the base class's growing delay.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.UI.ResultScreen;
using Core.CohortsSettings;
using Core.Matchmaking;
using Core.PlayFab;
using SolleTia.BackEnd;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Core.Matchmake.MatchmakingProcess
{
    public class FindMatchProcess : BaseMatchingProcess
    {
        public override MatchmakingController.MatchmakerState MatchmakerState => MatchmakingController.MatchmakerState.FindMatch;

        /// <summary>
        /// Modes already tried in the current cycle; the requested-type branch and the cohort
        /// branch both use and clear it.
        /// </summary>
        private readonly HashSet<PlayFabGameMode> alreadySelectedPlayFabGameMode = new HashSet<PlayFabGameMode>();

        public FindMatchProcess(MatchmakingController matchmaking) : base(matchmaking)
        {
        }

        protected override IEnumerator FindMatchCoroutine()
        {
            while (true)
            {
                // Polls every frame while the process is inactive or a server is already
                // connected.
                while (!NeedSearchGame())
                {
                    yield return null;
                }

                TargetMatchOptions targetMatchOptions = GetTargetMatchOptions();
                yield return MatchmakeToPlayFabGameMode(targetMatchOptions);
                yield return new WaitForSecondsRealtime(GetMatchFindDelay());
            }
        }

        private bool NeedSearchGame()
        {
            if (!IsActive)
            {
                return false;
            }

            if (SharedSingletons.NetworkController.ServerController.CurrentServer.HasValue)
            {
                return false;
            }

            return true;
        }

        private TargetMatchOptions GetTargetMatchOptions()
        {
            if (SharedSingletons.NetworkController.MatchmakingController.ExpectedMatchData.IsCustomGame)
            {
                return new TargetMatchOptions
                {
                    GameMode = PlayFabGameMode.EmptyServer,
                    MatchType = null,
                };
            }

            Cohort searchCohort = GetCohort();
            if (SharedSingletons.NetworkController.MatchmakingController.ExpectedMatchData.RequestedMatchType.HasValue)
            {
                // A non-empty set means the requested mode was tried last time, so this attempt
                // targets EmptyServer and the next one goes back to the requested mode.
                if (alreadySelectedPlayFabGameMode.Count > 0)
                {
                    alreadySelectedPlayFabGameMode.Clear();
                    return new TargetMatchOptions
                    {
                        GameMode = PlayFabGameMode.EmptyServer,
                        MatchType = null,
                    };
                }

                MatchType requestedMatchType = SharedSingletons.NetworkController.MatchmakingController.ExpectedMatchData.RequestedMatchType.Value;
                PlayFabGameMode targetPlayFabGameMode = requestedMatchType.PlayFabGameModeForMatchType(searchCohort);
                alreadySelectedPlayFabGameMode.Add(targetPlayFabGameMode);
                return new TargetMatchOptions
                {
                    GameMode = targetPlayFabGameMode,
                    MatchType = requestedMatchType,
                };
            }
            else
            {
                return new TargetMatchOptions
                {
                    GameMode = GetNextCohortGameMode(searchCohort),
                    MatchType = null,
                };
            }
        }

        private Cohort GetCohort()
        {
            // The cohort is picked by the player's level and by the rank derived from the full
            // rank value; it is null when no cohort config is loaded.
            return Client.Settings.CohortsConfig?.GetCohortBuyLevelAndRank(PlayFabUserInfoCtrl.currentLevel, UIRankTools.RankFromFullRankValue(PlayFabUserInfoCtrl.rank));
        }

        /// <summary>
        /// With cohort match types that map to modes A and B, the calls return A or B at random,
        /// then the other one, then EmptyServer with the set cleared, and the cycle starts again.
        /// </summary>
        private PlayFabGameMode GetNextCohortGameMode(Cohort cohort)
        {
            MatchType[] cohortAvailableMatchTypes = GetCohortAvailableMatchTypes(cohort);
            List<PlayFabGameMode> availableWaitGameMode = new List<PlayFabGameMode>();
            foreach (var matchType in cohortAvailableMatchTypes)
            {
                var playFabGameMode = matchType.PlayFabGameModeForMatchType(cohort);
                // Several match types can map to the same mode, so each mode appears in the
                // candidate list only once.
                if (!alreadySelectedPlayFabGameMode.Contains(playFabGameMode) && !availableWaitGameMode.Contains(playFabGameMode))
                {
                    availableWaitGameMode.Add(playFabGameMode);
                }
            }

            if (availableWaitGameMode.Count <= 0)
            {
                alreadySelectedPlayFabGameMode.Clear();
                return PlayFabGameMode.EmptyServer;
            }

            PlayFabGameMode selectedEmptyGameMode = availableWaitGameMode[Random.Range(0, availableWaitGameMode.Count)];
            alreadySelectedPlayFabGameMode.Add(selectedEmptyGameMode);
            return selectedEmptyGameMode;
        }

        /// <summary>
        /// A missing cohort, or one with no match types, falls back to DeathMatch alone after
        /// logging an error.
        /// </summary>
        private MatchType[] GetCohortAvailableMatchTypes(Cohort cohort)
        {
            if (cohort == null || cohort.Types == null || cohort.Types.Length == 0)
            {
                Debug.LogErrorMatchMaking($"Can't get cohort for matching! check cohort for level: {PlayFabUserInfoCtrl.currentLevel}");
                return new[] {MatchType.DeathMatch};
            }
            else
            {
                return cohort.Types;
            }
        }
    }
}
