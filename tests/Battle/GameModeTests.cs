using System.Linq;
using Core;
using Core.GameLogic.GameModes;
using Core.Matchmaking;
using MatchServer;
using Player;
using UI.UGUI;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

namespace Game.Tests.Battle
{
    public class GameModeTests
    {
        private const string Water = "UIBattleManager/waterProgress";

        [Fact]
        public void TheDeathMatchShowsTheTeamsWaterFromTheServerAndTheTeamThatFillsItsBottlesWinsTheMatch()
        {
            Battle.Join();
            // A deathmatch starts with empty water, while a water defence starts with 100.
            Assert.Contains("leftCount: text \"0\"", InputScript.Show(Water));

            // Sets the player's team (left) to 40 and the other team (right) to 92.
            Server.Water.SetWater(40, 92); // the game's rules: the teams collect water
            Assert.True(Lobby.Lobby.RunUntil(() => InputScript.Show(Water).Contains("leftProgressBar: fill 0.4"), 10));
            Assert.Contains("rightCount: text \"92\"", InputScript.Show(Water));
            // With 40 against 92, the player's team is the one marked as going to lose.
            Assert.Equal(Team.Team0, SharedSingletons.Game.ModeData.SessionFinisher.TeamGoingToLoose);

            // The player's team reaches 100 and wins.
            Server.Water.SetWater(100, 92);
            Assert.True(Lobby.Lobby.RunUntil(() => GameObject.Find(ResultScreenTests.Results) != null, 30));
            Assert.Contains("result/victory(Clone): text \"victory\"", InputScript.Show(ResultScreenTests.Results));
        }
    
        [Fact]
        public void TheWaterDefenceChosenInTheLobbyShowsEachTeamsWaterFromTheServerAndTheTeamWhoseWaterRunsOutLoses()
        {
            Battle.Join(MatchType.WaterDefence);
            Assert.IsType<WaterDefenceMode>(SharedSingletons.Game.ModeData);
            Assert.Contains("leftCount: text \"100\"", InputScript.Show(Water));

            Server.Water.SetWater(100, 30); // the game's rules: the other team's water runs low
            // A value of 30 shows as a fill of 0.3 on the right bar.
            Assert.True(Lobby.Lobby.RunUntil(() => InputScript.Show(Water).Contains("rightProgressBar: fill 0.3"), 10));
            Server.Water.SetWater(100, 0);
            Assert.True(Lobby.Lobby.RunUntil(() => GameObject.Find(ResultScreenTests.Results) != null, 30));
            // The other team's water at 0 makes the player's team the winner.
            Assert.Equal(Team.Team0, SharedSingletons.Game.ModeData.SessionFinisher.WinnerTeam);
        }
    }
}
