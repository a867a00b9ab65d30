/*
 * Plays the lobby's mini game by counting frames. A run with one jump outlasts the first gap and
 * scores at least 8 before it ends, and the score freezes once the game is over. After a reset, a
 * run with no jump ends at the first gap. GameOver and Score read the game-over text and the score
 * label under the game's path.
 */
using Game.Tests.Lobby;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Notifications
{
    public class MiniGameTests
    {
        private const string Game = "Canvas/MiniGame/parentObject/MiniGame(Clone)/";

        [Fact]
        public void PlatformsMoveAJumpCrossesTheGapAFallEndsTheGameAndItStartsAgain()
        {
            Lobby.Lobby.Open();

            InputScript.Click(Game + "StartGame");
            // False means no game over within the 40 frames after the start.
            Assert.False(Lobby.Lobby.RunUntil(GameOver, 40));
            InputScript.Click(Game + "player/Jump");
            // Airborne over the first gap; the next gap comes when the second platform has crossed.
            Assert.False(Lobby.Lobby.RunUntil(GameOver, 40));
            Assert.True(int.Parse(Score()) >= 8);
            Assert.True(Lobby.Lobby.RunUntil(GameOver, 60));
            string final = Score();
            // Ten more frames after game over must leave the score unchanged.
            EngineLoop.RunFrames(10);
            Assert.Equal(final, Score());

            InputScript.Click(Game + "ResetGame");
            Assert.False(GameOver());
            // Reset brings the score back to at most 1.
            Assert.True(int.Parse(Score()) <= 1);
            // Without a jump the player falls into the first gap.
            Assert.True(Lobby.Lobby.RunUntil(GameOver, 60));
        }

        private static bool GameOver()
        {
            return GameObject.Find(Game + "gameOverText") != null;
        }

        private static string Score()
        {
            return GameObject.Find(Game + "scorePointsText").GetComponent<Text>().text;
        }
    }
}
