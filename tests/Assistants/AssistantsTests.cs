/*
 * Checks the tutorial pop-ups and move-stick hints of a first deathmatch, and their cap once the
 * player's read-only data reaches the title's limit. The pop-ups come one at a time: closing each
 * shows the next, and the move hint appears only after the last. Shown drops carriage returns from
 * InputScript.Show's dump, so expected strings compare whatever the line endings.
 */
using Core.Matchmaking;
using Player;
using PlayFab;
using SolleTia.BackEnd;
using UnityEngine;
using Xunit;

namespace Game.Tests.Assistants
{
    public class AssistantsTests
    {
        /// <summary>
        /// The move stick's two hint texts in dump order: the hint label first, then the target
        /// label under stickAssistant.
        /// </summary>
        private const string MoveHints = "UIBattleManager/movementJoystick/hint: text \"tutorial_hint_move_stick\"\n" +
            "UIBattleManager/movementJoystick/hint/stickAssistant/tutorial_hint_move_target: text \"tutorial_hint_move_target\"\n";

        [Fact]
        public void ANewPlayersFirstMatchShowsTheTutorialPopupsOneAfterAnotherThenTheMoveHintAndCountsThemInTheBackEnd()
        {
            Battle.Battle.Join();
            PlayFabBackEnd.Player player = PlayFabBackEnd.FindPlayer(PlayFabCtrl.PlayFabId);
            // Only the goal pop-up shows at first, and no move hint shows while a pop-up is open.
            Assert.Equal("UIBattleManager/tutorialPopups/tutorial_popup_deathmatch_goal: text \"tutorial_popup_deathmatch_goal\"\n", Shown("UIBattleManager/tutorialPopups"));
            Assert.Null(GameObject.Find("UIBattleManager/movementJoystick/hint"));

            InputScript.Click("UIBattleManager/tutorialPopups/tutorial_popup_deathmatch_goal/closeButton");
            Assert.Equal("UIBattleManager/tutorialPopups/tutorial_popup_deathmatch_controls: text \"tutorial_popup_deathmatch_controls\"\n", Shown("UIBattleManager/tutorialPopups"));
            Assert.Null(GameObject.Find("UIBattleManager/movementJoystick/hint"));

            InputScript.Click("UIBattleManager/tutorialPopups/tutorial_popup_deathmatch_controls/closeButton");
            // After the second pop-up closes, the pop-ups' container shows nothing.
            Assert.Equal("", Shown("UIBattleManager/tutorialPopups"));
            Assert.Equal(MoveHints, Shown("UIBattleManager/movementJoystick/hint"));
            // The game's limit check turns false once the one show has been counted against the
            // title's limit.
            Assert.True(Lobby.Lobby.RunUntil(() => !PlayFabInGamePopupsCtrl.CanShowTutorialPopupsByLimits(MatchType.DeathMatch), 30));
            // The show count lands as JSON in the player's read-only data.
            Assert.Contains("\"showsCountMapDM\":1", player.ReadOnlyData["ConditionsKingdom"]);
        }

        [Fact]
        public void OnceTheTitlesLimitIsReachedAMatchShowsNoPopupAndTheHintAtOnce()
        {
            Lobby.Lobby.Open();
            // The server counted an earlier match's pop-ups; the game reloads the player's data.
            PlayFabBackEnd.FindPlayer(PlayFabCtrl.PlayFabId).ReadOnlyData["ConditionsKingdom"] = "{\"showsCountMapDM\":1}";
            // Reloads the player's data so the game's limit check sees the preset count.
            PlayFabUserInfoCtrl.UpdateUserInfo();
            Assert.True(Lobby.Lobby.RunUntil(() => !PlayFabInGamePopupsCtrl.CanShowTutorialPopupsByLimits(MatchType.DeathMatch), 30));

            // The match button is pressed directly rather than through Battle.Join, which would
            // wait for the user object and not for the stick.
            InputScript.Click(Battle.Battle.MatchButton);
            Assert.True(Lobby.Lobby.RunUntil(() => GameObject.Find("UIBattleManager/movementJoystick") != null));
            // Two frames give any pop-up the time to appear before its absence is checked.
            EngineLoop.RunFrames(2);
            Assert.Equal("", Shown("UIBattleManager/tutorialPopups"));
            Assert.Equal(MoveHints, Shown("UIBattleManager/movementJoystick/hint"));
        }

        private static string Shown(string path)
        {
            return InputScript.Show(path).Replace("\r", "");
        }
    }
}
