using System;
using System.Collections.Generic;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.UserDataAspects;
using Core.GameLogic.Events;

namespace Core.GameLogic.SessionFinisher
{
    /// <summary>
    /// The end of a match on the client: FinishGame takes the result the server sends (the winner
    /// or a draw, every user's finish data, the items granted to the local user), raises
    /// OnGameFinished with the winning team and OnBonusIssue with the local user's data.
    /// </summary>
    public class GameSessionFinisher
    {
        private readonly List<FinishGameData> gameResults = new List<FinishGameData>();
        private string[] grantedItems = new string[0];
        private string[] additionalGrantedItems = new string[0];

        public event Action<Team> OnGameFinished;
        public event Action<FinishGameData> OnBonusIssue;
        public event Action<Team> OnTeamGoingToLoose;

        public bool IsGameFinished { get; private set; }

        public VictoryState GetVictoryState { get; private set; } = VictoryState.NotFinished;

        /// <summary>
        /// NotSetted until the match is won.
        /// </summary>
        public Team WinnerTeam { get; private set; } = Team.NotSetted;

        /// <summary>
        /// The team last warned that it is about to lose, NotSetted before any warning.
        /// </summary>
        public Team TeamGoingToLoose { get; private set; } = Team.NotSetted;

        public List<FinishGameData> GameResults => gameResults;

        public bool HasGameResults => gameResults.Count > 0;

        /// <summary>
        /// The local user won or the match was drawn.
        /// </summary>
        public bool IsPlayerNotLoose
        {
            get
            {
                if (GetVictoryState == VictoryState.GameDrawed)
                    return true;

                var users = SharedSingletons.Game?.InGameUsers;
                return users != null && users.HasLocalUser && users.LocalUser.Team == WinnerTeam;
            }
        }

        public void FinishGame(Team winnerTeam, bool isDraw, IEnumerable<FinishGameData> results,
            string[] newGrantedItems, string[] newAdditionalGrantedItems)
        {
            IsGameFinished = true;
            GetVictoryState = isDraw ? VictoryState.GameDrawed : VictoryState.TeamWon;
            WinnerTeam = isDraw ? Team.NotSetted : winnerTeam;

            gameResults.Clear();
            if (results != null)
            {
                gameResults.AddRange(results);
            }

            grantedItems = newGrantedItems ?? new string[0];
            additionalGrantedItems = newAdditionalGrantedItems ?? new string[0];

            OnGameFinished?.Invoke(WinnerTeam);

            var localData = GetLocalFinishGameData();
            if (localData != null)
            {
                OnBonusIssue?.Invoke(localData);
            }
        }

        /// <summary>
        /// The end of the match as the server data lists its users: the team of those who won (a draw when none
        /// did), and each user's finish data with its match stats. Only the first such server data counts.
        /// </summary>
        public void FinishGame(ServerUserData[] users)
        {
            if (IsGameFinished)
                return;

            var results = new List<FinishGameData>();
            foreach (var user in users)
            {
                var inGameUser = SharedSingletons.Game.InGameUsers.Get(user.PlayFabId);
                var userData = inGameUser?.UserObject?.GetActiveAspect<IUserDataAspect>();
                results.Add(new FinishGameData
                {
                    PlayFabId = user.PlayFabId,
                    InGameUser = inGameUser,
                    Team = user.Team,
                    UserData = userData != null ? new UserData(userData) : default,
                    PreviousRank = user.PreviousRank,
                    NewRank = user.NewRank,
                });
            }

            var winners = Array.FindAll(users, user => user.Won);
            FinishGame(winners.Length > 0 ? winners[0].Team : Team.NotSetted, winners.Length == 0, results, null, null);
        }

        public void SetTeamGoingToLooseState(Team team)
        {
            TeamGoingToLoose = team;
            OnTeamGoingToLoose?.Invoke(team);
        }

        public FinishGameData GetFinishGameData(string playFabId)
        {
            return gameResults.Find(data => data.PlayFabId == playFabId);
        }

        public FinishGameData GetFinishGameData(short uniqueId)
        {
            return gameResults.Find(data => data.InGameUser != null && data.InGameUser.UniqueId == uniqueId);
        }

        /// <summary>
        /// Null before the results came or without a local user.
        /// </summary>
        public FinishGameData GetLocalFinishGameData()
        {
            var users = SharedSingletons.Game?.InGameUsers;
            if (users == null || !users.HasLocalUser)
                return null;

            return GetFinishGameData(users.LocalUser.UniqueId);
        }

        /// <summary>
        /// Item ids granted to the local user by the match.
        /// </summary>
        public string[] GetGrantedItems()
        {
            return grantedItems;
        }

        /// <summary>
        /// Item ids granted on top, shown when the match granted none.
        /// </summary>
        public string[] GetAdditionalGrantedItems()
        {
            return additionalGrantedItems;
        }
    }
}
