using Core;
using Core.GameLogic.GameModes;
using UnityEngine;
using Xunit;
using static Game.Tests.Battle.CapturePointsTests;

namespace Game.Tests.Rules
{
    public class CapturePointsRulesTests
    {
        [Fact]
        public void APointIsOpenToATeamThatHoldsItsNecessaryPointsAndEnoughOfItsAdditiveOnesAndALostPointShowsNoOwner()
        {
            Battle.Battle.Join(Core.Matchmaking.MatchType.Captured);
            var mode = (CapturedPointsMode)SharedSingletons.Game.ModeData;
            CapturedPointData[] points = mode.teamFirstCapturePointsData;
            points[1].NecessaryPoints = new[] { points[0].point };
            points[2].AdditivePoints = new[] { points[0].point, points[1].point };
            points[2].AdditivePointsCount = 2;

            Point(0).Set(Team.Team1, true, 100); // the game's rules: the other team holds A
            Assert.True(Lobby.Lobby.RunUntil(() => Shown("Point-A/yellowTeamImage"), 10));
            Assert.True(Shown("Point-A/warningObjectImage")); // open to the player's team: it may take it back
            Assert.False(Shown("Point-B/warningObjectImage")); // its necessary point is held by the other team
            Assert.False(mode.IsPointActiveForTeam(Team.Team0, points[1].point));

            Point(0).Set(Team.Team0, true, 100); // taken back: lost by the other team, captured by the player's
            Assert.True(Lobby.Lobby.RunUntil(() => Shown("Point-A/blueTeamImage") && !Shown("Point-A/yellowTeamImage"), 10));
            Assert.True(Shown("Point-B/warningObjectImage"));
            Assert.False(Shown("Point-C/warningObjectImage")); // one of its two additive points
            Point(1).Set(Team.Team0, true, 100);
            Assert.True(Lobby.Lobby.RunUntil(() => Shown("Point-C/warningObjectImage"), 10));

            Point(0).Set(Team.Neutral, false, 0); // lost to nobody
            Assert.True(Lobby.Lobby.RunUntil(() => !Shown("Point-A/blueTeamImage"), 10));
            Assert.False(Shown("Point-C/warningObjectImage"));
        }

        private static bool Shown(string minimapPart)
        {
            return GameObject.Find(Minimap + minimapPart) != null;
        }
    }
}
