/*
 * Sets both teams' water from the match server and counts the session finisher's going-to-lose
 * events. Equal counts of 90 warn both teams and leave no leader. Later counts, with Team1 at 95,
 * raise no further warning and make Team1 the leader.
 */
using Core;
using Core.GameLogic.GameModes;
using MatchServer;
using Xunit;

namespace Game.Tests.Rules
{
    public class GameModeRulesTests
    {
        [Fact]
        public void EachTeamIsWarnedOnceThatItIsGoingToLoseAndEqualWaterLeavesNoLeader()
        {
            Battle.Battle.Join();
            var water = ((DeathMatchMode)SharedSingletons.Game.ModeData).WaterController;
            int warnings = 0;
            // Attached before any water is set, so every warning this test causes is counted.
            SharedSingletons.Game.ModeData.SessionFinisher.OnTeamGoingToLoose += team => warnings++;

            Server.Water.SetWater(90, 90);
            Assert.True(Lobby.Lobby.RunUntil(() => water.Team1WaterCount == 90, 10));
            Assert.Equal(Team.NotSetted, water.GetLeaderTeam());
            Assert.Equal(2, warnings); // each team 90% of the way: the other is warned

            Server.Water.SetWater(50, 95);
            Assert.True(Lobby.Lobby.RunUntil(() => water.Team1WaterCount == 95, 10));
            Server.Water.SetWater(91, 95);
            Assert.True(Lobby.Lobby.RunUntil(() => water.Team0WaterCount == 91, 10));
            // Team0 went down to 50 and back up to 91, yet the count is still two: a team already
            // warned is not warned again.
            Assert.Equal(2, warnings);
            Assert.Equal(Team.Team1, water.GetLeaderTeam());
            Assert.Equal(95, water.GetLeaderWaterCount);
        }
    }
}
