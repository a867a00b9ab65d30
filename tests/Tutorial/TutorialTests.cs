/*
 * Follows the tutorial from a new player's combat match through the lobby parts. Each lobby part
 * is led by the teacher text and an arrow from a lobby button to a window's back button. A part is
 * saved as passed in player data "tutorial_" plus its number only after that back button is
 * clicked. Other tests check the combat window's hiding, the match button's lock and the water
 * defence tutorial scene. Shown strips carriage returns so that the expected text compares line by
 * line.
 */
using Core;
using Core.Matchmaking;
using Player;
using PlayFab;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests.Tutorial
{
    public class TutorialTests
    {
        [Fact]
        public void ANewPlayerPlaysTheCombatMatchThenTheLobbyPartsStepByStepAndThenGetsTheLobbysPopups()
        {
            // OpenNew starts from a new player, whose combat part is not yet passed.
            Lobby.Lobby.OpenNew();
            PlayFabBackEnd.Player player = Lobby.Lobby.Me;
            Assert.Equal("Canvas/StartDeathMatchForestTutorialWindow/message: text \"tutorial_schematic_rules_tdm_victory_conditions\"\n", Shown("Canvas/StartDeathMatchForestTutorialWindow"));
            // The match button stays disabled while a tutorial part runs.
            Assert.Contains("matchButton/button: button disabled", Shown("Canvas/MatchGamePanel/matchButtonController"));

            InputScript.Click("Canvas/StartDeathMatchForestTutorialWindow/OnButtonOkPressed");
            Assert.True(Lobby.Lobby.RunUntil(() => Lobby.Lobby.Shown("UIBattleManager/UITutorialFastFinishPanel")));
            InputScript.Click("UIBattleManager/settingsButton");
            // The tutorial match's settings offer no leave button; the skip button ends the match
            // instead.
            Assert.False(Lobby.Lobby.Shown("UIBattleManager/panelsController/settingsPanel/leaveButton"));
            InputScript.Click("UIBattleManager/UITutorialFastFinishPanel/skipButton");

            // Back in the lobby, each part after a visit of it (a search begun and cancelled): the teacher and the arrow lead to a window and back.
            foreach ((TutorialType part, string text, string button, string back) in new[]
            {
                (TutorialType.TutorialAbilitiesAndWeapons, "tutorial_abilities_shop", "MatchGamePanel/OnShop", "ShopPanel/OnBack"),
                (TutorialType.TutorialReinforcementsAndTowers, "tutorial_towers_equipment", "MatchGamePanel/OnEquipmentToCommonSlots", "CharacterEquipmentPanel/ClickBack"),
                (TutorialType.TutorialCharacterUpgrade, "tutorial_upgrade_heroes", "MatchGamePanel/ShowUpgradesPanel", "CharacterUpgradeBlock/CloseWindow"),
            })
            {
                // The first lobby part starts straight after the combat match; each later one
                // needs a search begun and cancelled first.
                if (part != TutorialType.TutorialAbilitiesAndWeapons)
                {
                    InputScript.Click(Battle.Battle.MatchButton);
                    InputScript.Click("Canvas/MatchingUIController/OnPressAbortButton");
                }

                Assert.True(Lobby.Lobby.RunUntil(() => Lobby.Lobby.Text("Canvas/UGUITutorialCtrl/teacher/text") == text));
                // The arrow sits under the lobby button named for the part.
                Assert.Contains(button + "/arrow/TutorialArrow(Clone): text \"arrow\"", Shown("Canvas"));
                InputScript.Click("Canvas/" + button);
                Assert.True(Lobby.Lobby.RunUntil(() => Lobby.Lobby.Shown("Canvas/" + back + "/arrow")));
                // Opening the window does not save the part; only clicking the back button does.
                Assert.False(player.Data.ContainsKey("tutorial_" + (int)part));
                InputScript.Click("Canvas/" + back);
                Assert.True(Lobby.Lobby.RunUntil(() => player.Data.TryGetValue("tutorial_" + (int)part, out string state) && state == ((int)TutorialState.TutorialPassed).ToString()));
            }

            // The combat part is saved as passed, and the tutorial controller shows nothing.
            Assert.Equal(((int)TutorialState.TutorialPassed).ToString(), player.Data["tutorial_" + (int)TutorialType.TutorialCombat]);
            Assert.Equal("", Shown("Canvas/UGUITutorialCtrl"));
            // The next visit of the lobby, after a match, shows the first of its pop-ups.
            InputScript.Click(Battle.Battle.MatchButton);
            // After all parts, a real match starts; leaving it brings up the change name window
            // first.
            Assert.True(Lobby.Lobby.RunUntil(() => Lobby.Lobby.Shown("UIBattleManager/settingsButton")));
            Battle.Battle.Leave();
            Assert.True(Lobby.Lobby.RunUntil(() => Lobby.Lobby.Shown("Canvas/ChangeNameWindow")));
        }

        [Fact]
        public void TheCombatPartsWindowIsHiddenOnceItsPartIsPassed()
        {
            Lobby.Lobby.Open();
            // For a player whose combat part is passed, the combat window stays hidden.
            Assert.False(Lobby.Lobby.Shown("Canvas/StartDeathMatchForestTutorialWindow"));
        }

        [Fact]
        public void TheMatchButtonIsLockedFromALobbyPartsStartToItsEnd()
        {
            const string button = "Canvas/MatchGamePanel/matchButtonController";
            Lobby.Lobby.SkipCombatPart();
            Assert.True(Lobby.Lobby.RunUntil(() => Lobby.Lobby.Shown("Canvas/MatchGamePanel/OnShop/arrow")));
            Assert.Contains("matchButton/button: button disabled", Shown(button));

            Lobby.Lobby.FollowPart("Canvas/MatchGamePanel/OnShop", "Canvas/ShopPanel/OnBack");
            // Between parts no tutorial is active and the button is enabled.
            Assert.False(TutorialManager.TutorialIsActive);
            Assert.DoesNotContain("button disabled", Shown(button));
            // A visit of the lobby starts the next part, whose start locks the button again.
            InputScript.Click(Battle.Battle.MatchButton);
            InputScript.Click("Canvas/MatchingUIController/OnPressAbortButton");
            // Starting and cancelling a search starts the next part, which locks the button again.
            Assert.True(TutorialManager.IsTutorialInProgress(TutorialType.TutorialReinforcementsAndTowers));
            Assert.Contains("matchButton/button: button disabled", Shown(button));
        }

        [Fact]
        public void TheWaterDefenceTutorialLoadsItsSceneFromItsLobbyWindowAndItsEndIsSavedAsItsMatchIsAskedFor()
        {
            Lobby.Lobby.Open();
            PlayFabBackEnd.Player player = Lobby.Lobby.Me;
            // Raises the player's level, after which the lobby's Activate button opens the water
            // defence window.
            Lobby.Lobby.RaiseLevel(11, 30);
            InputScript.Click("Canvas/MatchGamePanel/Activate");
            InputScript.Click("Canvas/StartWaterDefenceTutorialWindow/OnShowWaterDefenceTutorialConfirm");

            Assert.True(Lobby.Lobby.RunUntil(() => SceneManager.GetActiveScene().name == BootScenes.WaterDefenceTutorial, 60));
            Assert.Equal("TutorialCanvas/startButtonLabel: text \"tutorial_schematic_rules_combat_button\"\n", Shown("TutorialCanvas"));
            // Loading the scene does not save the part.
            Assert.False(player.Data.ContainsKey("tutorial_" + (int)TutorialType.TutorialGameModeWaterDefenseSchematic));

            InputScript.Click("TutorialCanvas/OnStartWDClick");
            EngineLoop.RunFrames(3);
            // Three frames after the start click the part is saved, and a custom match with AI of
            // type WaterDefence is requested.
            Assert.Equal(((int)TutorialState.TutorialPassed).ToString(), player.Data["tutorial_" + (int)TutorialType.TutorialGameModeWaterDefenseSchematic]);
            var expected = SharedSingletons.NetworkController.MatchmakingController.ExpectedMatchData;
            Assert.True(expected.IsCustomGame && expected.WithAi);
            Assert.Equal(MatchType.WaterDefence, expected.RequestedMatchType);
            Assert.True(Lobby.Lobby.RunUntil(() => SceneManager.GetActiveScene().name == BootScenes.Battle));
        }

        private static string Shown(string path)
        {
            // Removing "\r" lets the expected strings, written with "\n" only, match on any line
            // ending.
            return InputScript.Show(path).Replace("\r", "");
        }
    }
}
