/*
 * Checks the mode-change dynamic tutorial that the lobby raises once its pop-ups are done. The
 * tests check its teacher and current step, that finishing it hides the teacher for good, and that
 * the completed state is saved in the back end's player data. That state survives a match and a
 * new login, which the Battle and Account helpers play through.
 */
using Core.Matchmaking;
using Player;
using Tutorial.DynamicTutorial;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Notifications
{
    public class DynamicTutorialTests
    {
        [Fact]
        public void TheLobbyTutorialRaisesItsStepWhenThePopupsAreDoneAndOnceFinishedStaysDone()
        {
            Lobby.Lobby.Open();
            InputScript.Click("Canvas/MatchGamePanel/Activate");
            InputScript.Click("Canvas/ChangeNameWindow/OnPressCloseButton");
            // The teacher's cloud text equals the tutorial_mode_change key.
            Assert.Equal("tutorial_mode_change", GameObject.Find("Canvas/Teacher/cloudText").GetComponent<Text>().text);
            DynamicTutorial tutorial = DynamicTutorialsController.Instance.GetTutorialByType(DynamicTutorialType.ModeChange_01);
            // The current step id is the step enum's name, matched with nameof.
            Assert.Equal(nameof(DynamicTutorialStepType.ModeChange_01), tutorial.StateInfo.currentStepId);

            // Changing the mode finishes it, as the map selector's drag does.
            DynamicTutorialsController.Instance.FinishTutorial(DynamicTutorialType.ModeChange_01);
            Assert.True(tutorial.StateInfo.isCompleted);
            Assert.Null(GameObject.Find("Canvas/Teacher"));

            // The next lobby view has no pop-up left, and no finished tutorial is raised again.
            InputScript.Click("Canvas/MatchGamePanel/Activate");
            Assert.True(tutorial.StateInfo.isCompleted);
            Assert.Null(GameObject.Find("Canvas/Teacher"));
        }

        [Fact]
        public void AFinishedTutorialIsKeptInThePlayersDataAndStaysFinishedAfterAMatchAndANewLogin()
        {
            Lobby.Lobby.Open();
            InputScript.Click("Canvas/MatchGamePanel/Activate");
            InputScript.Click("Canvas/ChangeNameWindow/OnPressCloseButton");
            Lobby.Lobby.ChooseMatchType(MatchType.Captured);
            Assert.Null(GameObject.Find("Canvas/Teacher"));
            // The state is saved under dynamic_tutorial_ plus the type's number as JSON with
            // isCompleted true; RunUntil waits because the save reaches the back end later.
            Assert.True(Lobby.Lobby.RunUntil(() => Lobby.Lobby.Me.Data.TryGetValue("dynamic_tutorial_" + (int)DynamicTutorialType.ModeChange_01, out string state) && state.Contains("\"isCompleted\":true")));

            InputScript.Click(Battle.Battle.MatchButton);
            Assert.True(Lobby.Lobby.RunUntil(() => Lobby.Lobby.Shown("UIBattleManager/settingsButton")));
            Battle.Battle.Leave();
            // The lobby counts as back once the map selector banner holder is shown.
            Assert.True(Lobby.Lobby.RunUntil(() => Lobby.Lobby.Shown("Canvas/MatchGamePanel/MapSelectorBannerHolder")));
            Assert.True(DynamicTutorialsController.Instance.GetTutorialByType(DynamicTutorialType.ModeChange_01).StateInfo.isCompleted);
            InputScript.Click("Canvas/MatchGamePanel/Activate");
            Assert.Null(GameObject.Find("Canvas/Teacher"));

            // A new login reads it from the player's data.
            Account.Screen.LogOut();
            // Logs in again with the existing device id, so the tutorial state is read anew from
            // the player's data.
            InputScript.Click("Canvas/UserPanel/OnExistDeviceIdLogin");
            Assert.True(Lobby.Lobby.RunUntil(Account.Screen.InLobby));
            Assert.True(DynamicTutorialsController.Instance.GetTutorialByType(DynamicTutorialType.ModeChange_01).StateInfo.isCompleted);
        }
    }
}
