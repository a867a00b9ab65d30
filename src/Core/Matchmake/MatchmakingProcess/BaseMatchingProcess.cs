/*
 * Runs one matchmaking strategy as a restartable coroutine that subclasses supply through
 * FindMatchCoroutine. Start and Stop set IsActive and then start or dispose that coroutine through
 * the shared coroutine controller. The helper coroutines send a PlayFab Matchmake request, either
 * to a known lobby or to a game mode with tag filters, and then yield each frame until a callback
 * arrives. A usable result is turned into a MatchInfo and raised through OnFindMatch, but only
 * while the process is still active. Each request also updates a growing retry delay that
 * subclasses wait on between attempts.
 */
using System;
using System.Collections;
using Core.PlayFab;
using Core.Matchmaking;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

namespace Core.Matchmake.MatchmakingProcess
{
    public abstract class BaseMatchingProcess
    {
        /// <summary>
        /// Base pause in seconds between search attempts; GetMatchFindDelay adds the growing extra
        /// delay to it.
        /// </summary>
        private const float MATCH_FIND_DELAY = 1f;

        /// <summary>
        /// Unscaled time of the previous Matchmake request, used to decide whether requests are
        /// frequent enough to keep growing the delay.
        /// </summary>
        private float lastApiRequestTime;
        /// <summary>
        /// Handle to the running search coroutine; disposing it ends the current search loop.
        /// </summary>
        private IDisposable processDisposable;
        private float additionalFindDelay;

        public abstract MatchmakingController.MatchmakerState MatchmakerState { get; }

        public bool IsActive { get; private set; }

        public event Action<MatchInfo> OnFindMatch;

        protected MatchmakingController MatchmakingController { get; }

        /// <summary>
        /// How much the extra delay grows per request made inside the reset window: 5 seconds for
        /// load-test bots, 1 for other clients.
        /// </summary>
        private float MatchFindDelayGrowthValue
        {
            get
            {
                if (LoadTestBots.LoadTestBotsHandler.IsLoadTestBot)
                {
                    return 5;
                }
                else
                {
                    return 1;
                }
            }
        }

        /// <summary>
        /// Gap in seconds after which the extra delay drops back to zero: 60 for load-test bots, 20
        /// for other clients.
        /// </summary>
        private float MatchFindDelayResetTime
        {
            get
            {
                if (LoadTestBots.LoadTestBotsHandler.IsLoadTestBot)
                {
                    return 60;
                }
                else
                {
                    return 20;
                }
            }
        }

        protected BaseMatchingProcess(MatchmakingController matchmaking)
        {
            MatchmakingController = matchmaking;
        }

        public void Start()
        {
            // IsActive is set before OnStart, so the coroutine sees the process as active from its
            // first step.
            IsActive = true;
            OnStart();
        }

        public void Stop()
        {
            IsActive = false;
            OnStop();
        }

        public void Restart()
        {
            // Stop runs first so that OnStop overrides, such as the one that clears the saved last
            // server, also run on a restart.
            Stop();
            Start();
        }

        protected virtual void OnStart()
        {
            // Any earlier coroutine is disposed first, so a repeated Start never leaves two search
            // loops running.
            processDisposable?.Dispose();
            processDisposable = SharedSingletons.CoroutinesController.StartDisposableCoroutine(FindMatchCoroutine());
        }

        protected virtual void OnStop()
        {
            processDisposable?.Dispose();
        }

        protected abstract IEnumerator FindMatchCoroutine();

        protected virtual void InvokeOnFindMatch(MatchInfo newMatchInfo)
        {
            OnFindMatch?.Invoke(newMatchInfo);
        }

        /// <summary>
        /// Subclasses wait this long in real time after each attempt; it is read after the request,
        /// so it already includes that request's growth.
        /// </summary>
        protected virtual float GetMatchFindDelay()
        {
            return MATCH_FIND_DELAY + additionalFindDelay;
        }

        /// <summary>
        /// For a normal client with requests at t=30, 31 and 33, the first comes after a gap above
        /// 20 seconds and resets the extra delay to 0 (wait 1s), the second makes it 1 (wait 2s),
        /// and the third makes it 2 (wait 3s).
        /// </summary>
        protected void UpdateFindDelay()
        {
            if (Time.unscaledTime - lastApiRequestTime > MatchFindDelayResetTime)
            {
                additionalFindDelay = 0;
            }
            else
            {
                additionalFindDelay += MatchFindDelayGrowthValue;
            }

            lastApiRequestTime = Time.unscaledTime;
        }

        /// <summary>
        /// Re-matchmakes into the lobby recorded in the connected server's data; it stops early
        /// when there is no server or no server data, when the lobby id is empty, or when the
        /// current match already has that lobby.
        /// </summary>
        protected virtual IEnumerator MatchmakeInExistLobby()
        {
            if (!SharedSingletons.NetworkController.ServerController.CurrentServer.HasValue)
            {
                yield break;
            }

            var server = SharedSingletons.NetworkController.ServerController.CurrentServer.Value;
            if (!server.ServerData.HasValue)
            {
                yield break;
            }

            var currentLobbyData = server.ServerData.Value.CurrentLobbyData;

            string targetLobbyId = currentLobbyData.LobbyId;
            PlayFabGameMode targetPlayFabGameMode = currentLobbyData.PlayFabGameMode;
            if (string.IsNullOrEmpty(targetLobbyId))
            {
                Debug.LogErrorMatchMaking("We has Empty Server LobbyId!");
                yield break;
            }

            var currentMatchInfo = server.CurrentMatchInfo;
            if (currentMatchInfo?.LobbyId == targetLobbyId)
            {
                yield break;
            }

            yield return MatchmakeToLobby(targetLobbyId, targetPlayFabGameMode);
        }

        protected virtual IEnumerator MatchmakeToLobby(string lobbyId, PlayFabGameMode playFabGameMode)
        {
            // Set by either callback, including when the process has been stopped, so the wait
            // loop below always ends once PlayFab answers.
            bool hasCallBack = false;
            var matchmakeRequest = new MatchmakeRequest
            {
                BuildVersion = "1.1",
                LobbyId = lobbyId,
            };

            Action<MatchmakeResult> handleSuccess = (matchmakeResult) =>
            {
                hasCallBack = true;
                // A reply that arrives after Stop is dropped so that no match is reported for an
                // inactive process.
                if (!IsActive)
                {
                    return;
                }

                MatchInfo newMatchInfo = MatchmakeResultToMatchInfo(matchmakeResult, playFabGameMode);
                if (newMatchInfo == null)
                {
                    return;
                }

                InvokeOnFindMatch(newMatchInfo);
            };

            Action<PlayFabError> handleError = (error) =>
            {
                hasCallBack = true;
                if (!IsActive)
                {
                    return;
                }

                Debug.LogErrorMatchMaking($"Can't matchmake to exist lobby: {lobbyId}. With Error: {error?.GenerateErrorReport()}");
            };

            Debug.LogMatchMaking($"Make Matchmake request for exist lobbyId: {lobbyId}");
            PlayFabClientAPI.Matchmake(matchmakeRequest, handleSuccess, handleError);
            // The delay is updated when the request is sent, not when the reply arrives.
            UpdateFindDelay();
            while (!hasCallBack)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Asks PlayFab for an existing game in the given mode, in the EU West region, without
        /// starting a new one; the tag filter is built from the game mode and the optional match
        /// type.
        /// </summary>
        protected virtual IEnumerator MatchmakeToPlayFabGameMode(TargetMatchOptions targetMatchOptions)
        {
            bool hasCallBack = false;
            Action<MatchmakeResult> handleSuccess = (matchmakeResult) =>
            {
                hasCallBack = true;
                if (!IsActive)
                {
                    return;
                }

                MatchInfo newMatchInfo = MatchmakeResultToMatchInfo(matchmakeResult, targetMatchOptions.GameMode);
                if (newMatchInfo == null)
                {
                    return;
                }

                InvokeOnFindMatch(newMatchInfo);
            };

            Action<PlayFabError> handleError = (error) =>
            {
                hasCallBack = true;
                if (!IsActive)
                {
                    return;
                }

                Debug.LogErrorMatchMaking($"Can't find match game. With Error: {error?.GenerateErrorReport()}");
            };

            MatchmakeRequest matchmakeRequest = new MatchmakeRequest
            {
                BuildVersion = "1.1",
                GameMode = targetMatchOptions.GameMode.ToString(),
                Region = Region.EUWest,
                StartNewIfNoneFound = false,
                TagFilter = PlayFabServerTagsHelper.GetGamesRequestTagFilter(targetMatchOptions.GameMode, targetMatchOptions.MatchType),
            };

            Debug.LogMatchMaking($"Make Matchmake request: {matchmakeRequest.MatchmakeRequestDebugLog()} ");
            PlayFabClientAPI.Matchmake(matchmakeRequest, handleSuccess, handleError);
            UpdateFindDelay();
            while (!hasCallBack)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Returns null and logs when the result is missing, has no status, has a status other than
        /// Complete or Waiting, or has no ticket; otherwise a MatchInfo is built, with Port set to
        /// -1 when the result gives no port.
        /// </summary>
        protected MatchInfo MatchmakeResultToMatchInfo(MatchmakeResult matchmakeResult, PlayFabGameMode playFabGameMode)
        {
            if (matchmakeResult == null)
            {
                Debug.LogErrorMatchMaking("Wrong MatchmakeResult == null");
                return null;
            }

            if (!matchmakeResult.Status.HasValue)
            {
                Debug.LogErrorMatchMaking("MatchmakeResult has null Matchmake status.");
                return null;
            }

            var matchMakeStatus = matchmakeResult.Status.Value;
            if (matchMakeStatus != MatchmakeStatus.Complete && matchMakeStatus != MatchmakeStatus.Waiting)
            {
                Debug.LogMatchMaking($"MatchmakeResult has not suitable status: {matchmakeResult.Status}");
                return null;
            }

            if (string.IsNullOrEmpty(matchmakeResult.Ticket))
            {
                Debug.LogErrorMatchMaking($"MatchmakeResult has null Matchmake Ticket. status: {matchmakeResult.Status}");
                return null;
            }

            MatchInfo newMatchInfo = new MatchInfo
            {
                GameMode = playFabGameMode,
                LobbyId = matchmakeResult.LobbyID,
                Host = matchmakeResult.ServerIPV4Address,
                Port = matchmakeResult.ServerPort ?? -1,
                MatchMakedTicket = matchmakeResult.Ticket,
            };
            return newMatchInfo;
        }

        /// <summary>
        /// The game mode and optional match type that a single Matchmake request should target.
        /// </summary>
        protected struct TargetMatchOptions
        {
            public PlayFabGameMode GameMode;
            public MatchType? MatchType;
        }
    }
}
