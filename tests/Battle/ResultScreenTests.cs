/*
 * Finishes a match with the player's team as winner and checks the results panel: victory, the new
 * rank, stats, progress and road map. It then returns to the lobby and checks that the rank was
 * stored.
 */
using Calculation;
using Core;
using MatchServer;
using Player;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests.Battle
{
    public class ResultScreenTests
    {
        public const string Results = "UIBattleManager/panelsController/finishResultsMainPanel(Clone)";

        [Fact]
        public void AfterTheMatchTheResultsStatsRankProgressAndRoadMapShowAndTheButtonGoesBackToTheLobby()
        {
            Battle.Join();
            // The rank is read before the finish, so the expected new rank can be derived from it.
            int rank = PlayFabUserInfoCtrl.rank;

            Server.Finish(Team.Team0); // the game's rules, which the server does not hold, name the winner
            Assert.True(Lobby.Lobby.RunUntil(() => GameObject.Find(Results) != null, 30));
            Assert.True(GameState.IsFinishBoardState());
            Assert.Contains("result/victory(Clone): text \"victory\"", InputScript.Show(Results));
            var finish = SharedSingletons.Game.ModeData.SessionFinisher.GetLocalFinishGameData();
            // A win raises the rank by exactly one IncreaseRank step.
            Assert.Equal(PlayerRankCalculator.IncreaseRank(rank), finish.NewRank);

            // The progress panel appears much later than the results, so the limit here is 600.
            Assert.True(Lobby.Lobby.RunUntil(() => GameObject.Find(Results + "/playerProgressPanel") != null, 600));
            Assert.Contains($"nameLabel: text \"{PlayFabCtrl.UserName}\"", InputScript.Show(Results + "/gameStatsPanel"));
            Assert.Contains("experienceBonusText: text \"0\"", InputScript.Show(Results + "/playerProgressPanel"));
            Assert.Contains("linePart/point2/levelItems(Clone)/levelText: text \"2\"", InputScript.Show(Results + "/roadMapController")); // the road map's levels

            InputScript.Click(Results + "/toLobbyButton");
            Assert.True(Lobby.Lobby.RunUntil(() => SceneManager.GetActiveScene().name == BootScenes.Menu, 300));
            // Back in the lobby, the stored rank is the one the finish screen computed.
            Assert.Equal(finish.NewRank, PlayFabUserInfoCtrl.rank);
        }
    }
}
