/*
 * Searches for a game on behalf of a match group, and only while this client is in a group and is
 * its master, is active, and has no connected server. Each attempt targets WaitGroupServer with
 * the requested match type, and every third attempt targets EmptyServer instead. After each
 * attempt it waits the base class's growing delay.
 */
using System.Collections;
using System.Collections.Generic;
using Core.Matchmaking;
using Core.PlayFab;
using UnityEngine;

namespace Core.Matchmake.MatchmakingProcess
{
    public class GroupMatchProcess : BaseMatchingProcess
    {
        public override MatchmakingController.MatchmakerState MatchmakerState => MatchmakingController.MatchmakerState.InGroupMatch;

        /// <summary>
        /// A list rather than a set, so repeated WaitGroupServer entries are counted: the order is
        /// WaitGroupServer, WaitGroupServer, EmptyServer, and then the cycle repeats.
        /// </summary>
        private readonly List<PlayFabGameMode> alreadySelectedPlayFabGameModes = new List<PlayFabGameMode>();

        public GroupMatchProcess(MatchmakingController matchmaking) : base(matchmaking)
        {
        }

        protected override IEnumerator FindMatchCoroutine()
        {
            while (true)
            {
                // Yields one frame at the top of each cycle, so a new check never runs in the same
                // frame as the previous wait.
                yield return null;
                while (!NeedSearchGame())
                {
                    yield return null;
                }

                yield return FindNextMatchCoroutine();
                yield return new WaitForSecondsRealtime(GetMatchFindDelay());
            }
        }

        private bool NeedSearchGame()
        {
            if (!Client.MatchGroupController.IsInGroup || !Client.MatchGroupController.IsMasterOfGroup)
            {
                return false;
            }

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

        private IEnumerator FindNextMatchCoroutine()
        {
            // Group membership is checked again here because it can change while the coroutine is
            // waiting.
            if (!Client.MatchGroupController.IsInGroup || !Client.MatchGroupController.IsMasterOfGroup)
            {
                yield break;
            }

            TargetMatchOptions targetMatchOptions = GetTargetMatchOptions();
            yield return MatchmakeToPlayFabGameMode(targetMatchOptions);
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

            if (alreadySelectedPlayFabGameModes.Count >= 2)
            {
                alreadySelectedPlayFabGameModes.Clear();
                return new TargetMatchOptions
                {
                    GameMode = PlayFabGameMode.EmptyServer,
                    MatchType = null,
                };
            }

            // May be null, in which case the request's tag filter is built without a match type.
            MatchType? requestedMatchType = SharedSingletons.NetworkController.MatchmakingController.ExpectedMatchData.RequestedMatchType;
            alreadySelectedPlayFabGameModes.Add(PlayFabGameMode.WaitGroupServer);
            return new TargetMatchOptions
            {
                GameMode = PlayFabGameMode.WaitGroupServer,
                MatchType = requestedMatchType,
            };
        }
    }
}
