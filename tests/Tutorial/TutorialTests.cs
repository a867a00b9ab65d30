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
        public void AfterTheCombatPartTheLobbyPartsTeacherAndArrowsLeadToTheShopAndBackAndItsEndIsSaved()
        {
            Lobby.Lobby.Open();
            PlayFabBackEnd.Player player = PlayFabBackEnd.FindPlayer(PlayFabCtrl.PlayFabId);
            TutorialManager.FinishTutorialPart(TutorialType.TutorialCombat); // as the combat part's match ends, the next part starts
            EngineLoop.RunFrames(3);
            Assert.Equal("Canvas/UGUITutorialCtrl/teacher/text: text \"tutorial_abilities_shop\"\n", Shown("Canvas/UGUITutorialCtrl"));
            Assert.Contains("OnShop/arrow/TutorialArrow(Clone): text \"arrow\"", Shown("Canvas/MatchGamePanel"));

            InputScript.Click("Canvas/MatchGamePanel/OnSettings"); // not the way shown: the step stays
            InputScript.Click("Canvas/SettingsPanel/OnTapBackButton");
            EngineLoop.RunFrames(3);
            Assert.Contains("tutorial_abilities_shop", Shown("Canvas/UGUITutorialCtrl"));

            InputScript.Click("Canvas/MatchGamePanel/OnShop");
            EngineLoop.RunFrames(3);
            Assert.Contains("tutorial_abilities_back", Shown("Canvas/UGUITutorialCtrl"));
            Assert.Contains("OnBack/arrow/TutorialArrow(Clone): text \"arrow\"", Shown("Canvas/ShopPanel"));
            Assert.False(GameObject.Find("Canvas").transform.Find("MatchGamePanel/OnShop/arrow").gameObject.activeSelf);
            Assert.False(player.Data.ContainsKey("tutorial_" + (int)TutorialType.TutorialAbilitiesAndWeapons));

            InputScript.Click("Canvas/ShopPanel/OnBack");
            EngineLoop.RunFrames(5);
            Assert.Equal("", Shown("Canvas/UGUITutorialCtrl"));
            Assert.False(TutorialManager.TutorialIsActive);
            Assert.Equal(((int)TutorialState.TutorialPassed).ToString(), player.Data["tutorial_" + (int)TutorialType.TutorialAbilitiesAndWeapons]);
        }

        [Fact]
        public void TheWaterDefenceTutorialLoadsItsSceneFromItsLobbyWindowAndItsEndIsSavedAsItsMatchIsAskedFor()
        {
            Notifications.PopupsTests.OpenAfterTutorial();
            PlayFabBackEnd.Player player = PlayFabBackEnd.FindPlayer(PlayFabCtrl.PlayFabId);
            player.ReadOnlyData["level"] = "11";
            PlayFabUserInfoCtrl.UpdateUserInfo();
            Lobby.Lobby.RunUntil(() => PlayFabUserInfoCtrl.currentLevel == 11, 30);
            InputScript.Click("Canvas/MatchGamePanel/Activate");
            InputScript.Click("Canvas/StartWaterDefenceTutorialWindow/OnShowWaterDefenceTutorialConfirm");

            Assert.True(Lobby.Lobby.RunUntil(() => SceneManager.GetActiveScene().name == BootScenes.WaterDefenceTutorial, 60));
            Assert.Equal("TutorialCanvas/startButtonLabel: text \"tutorial_schematic_rules_combat_button\"\n", Shown("TutorialCanvas"));
            Assert.False(player.Data.ContainsKey("tutorial_" + (int)TutorialType.TutorialGameModeWaterDefenseSchematic));

            InputScript.Click("TutorialCanvas/OnStartWDClick");
            EngineLoop.RunFrames(3);
            Assert.Equal(((int)TutorialState.TutorialPassed).ToString(), player.Data["tutorial_" + (int)TutorialType.TutorialGameModeWaterDefenseSchematic]);
            var expected = SharedSingletons.NetworkController.MatchmakingController.ExpectedMatchData;
            Assert.True(expected.IsCustomGame && expected.WithAi);
            Assert.Equal(MatchType.WaterDefence, expected.RequestedMatchType);
            Assert.True(Lobby.Lobby.RunUntil(() => SceneManager.GetActiveScene().name == BootScenes.Battle));
        }

        private static string Shown(string path)
        {
            return InputScript.Show(path).Replace("\r", "");
        }
    }
}
