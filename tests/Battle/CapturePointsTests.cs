/*
 * Joins a capture-points match and sets the server's point states directly. It checks the progress
 * bar and minimap owner images the client shows, and the victory screen once the player's team
 * holds two of the three points when the match's time runs out.
 */
using System.Linq;
using Core;
using Core.Matchmaking;
using MatchServer;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests.Battle
{
    public class CapturePointsTests
    {
        public const string Progress = "UIBattleManager/capturePointsProgress";
        public const string Minimap = "UIBattleManager/miniMap/capturePoints/";

        /// <summary>The server's copy of the scene's capture point.</summary>
        public static PointState Point(int index)
        {
            // Points are counted in the order of the server's scene objects, skipping those
            // without a point state; an index past the last point throws.
            return Server.SceneObjects.Select(o => o.GetComponent<PointState>()).Where(point => point != null).ElementAt(index);
        }

        [Fact]
        public void TheCapturePointsMatchShowsThePointsProgressAndOwnersFromTheServerAndTheTeamThatHoldsMorePointsWinsAtItsTime()
        {
            Battle.Join(MatchType.Captured);
            Assert.Contains("Point-A/captureFill: fill 0", InputScript.Show(Progress));

            Point(0).Set(Team.Team0, false, 40); // the game's rules: the player's team is taking point A
            // A progress of 40 shows as a fill of 0.4.
            Assert.True(Lobby.Lobby.RunUntil(() => InputScript.Show(Progress).Contains("Point-A/captureFill: fill 0.4"), 10));
            Point(1).Set(Team.Team1, true, 100);
            // A point captured by the other team shows its yellow image on the minimap and not the
            // blue one.
            Assert.True(Lobby.Lobby.RunUntil(() => GameObject.Find(Minimap + "Point-B/yellowTeamImage") != null, 10));
            Assert.Null(GameObject.Find(Minimap + "Point-B/blueTeamImage"));

            Point(0).Set(Team.Team0, true, 100);
            Point(2).Set(Team.Team0, true, 100);
            // Team 0 now holds points A and C against B, and the result screen waits for the
            // match's time, hence the long bound.
            Assert.True(Lobby.Lobby.RunUntil(() => GameObject.Find(ResultScreenTests.Results) != null, 2000)); // at the match's time
            Assert.Contains("result/victory(Clone): text \"victory\"", InputScript.Show(ResultScreenTests.Results));
        }
    }
}
