using System;
using Core.Matchmake.MatchmakingProcess;
using Core.Network.UnityNetworkMessages;

namespace Core.Matchmake
{
    /// <summary>
    /// Runs one matchmaking process at a time, chosen by state, and passes on the matches it finds.
    /// </summary>
    public class MatchmakingController
    {
        public enum MatchmakerState
        {
            None,
            FindMatch,
            InGroupMatch,
            ToLastGame,
            MatchmakeInExistLobby
        }

        private readonly BaseMatchingProcess[] processes;
        private BaseMatchingProcess currentProcess;

        /// <summary>What the client asks the next match to be; a field, so that its methods change it in place.</summary>
        public ClientExpectedMatchData ExpectedMatchData;

        public event Action<MatchInfo> OnFindMatch;

        /// <summary>Raised with the new value when matchmaking starts or stops.</summary>
        public event Action<bool> OnChangeActive;

        public MatchmakingController()
        {
            processes = new BaseMatchingProcess[]
            {
                new FindMatchProcess(this),
                new GroupMatchProcess(this),
                new ToLastGameMatchingProcess(this),
                new MatchmakeInExistLobbyProcess(this),
            };

            foreach (BaseMatchingProcess process in processes)
            {
                process.OnFindMatch += matchInfo => OnFindMatch?.Invoke(matchInfo);
            }
        }

        public bool IsActive => currentProcess != null && currentProcess.IsActive;

        public MatchmakerState CurrentState => IsActive ? currentProcess.MatchmakerState : MatchmakerState.None;

        /// <summary>Stops the running process, if any, and starts the one for <paramref name="state"/>.</summary>
        public void StartMatchMaking(MatchmakerState state)
        {
            bool wasActive = IsActive;
            currentProcess?.Stop();
            currentProcess = Array.Find(processes, process => process.MatchmakerState == state);
            currentProcess?.Start();
            if (wasActive != IsActive)
            {
                OnChangeActive?.Invoke(IsActive);
            }
        }

        public void StopMatchMaking()
        {
            bool wasActive = IsActive;
            currentProcess?.Stop();
            currentProcess = null;
            if (wasActive)
            {
                OnChangeActive?.Invoke(false);
            }
        }
    }
}
