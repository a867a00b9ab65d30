/*
 * Checks that dragging the mode carousel's second page onto the first page's place, while the
 * mode-change teacher is shown, completes that dynamic tutorial. It also checks that Captured
 * becomes the match type in the selector, in the matchmaking request and in the stored prefs.
 */
using Core;
using Core.Matchmaking;
using Player;
using Tutorial.DynamicTutorial;
using UI.UGUI;
using UnityEngine;
using Xunit;

namespace Game.Tests.Lobby
{
    public class ModeCarouselTests
    {
        [Fact]
        public void ADragOnTheModeCarouselEndsTheModeChangeTeacherAndChoosesThatPagesMatchType()
        {
            Lobby.Open();
            // Activating the panel opens the change-name pop-up; the teacher only shows after it
            // is closed.
            InputScript.Click("Canvas/MatchGamePanel/Activate");
            InputScript.Click("Canvas/ChangeNameWindow/OnPressCloseButton");
            Assert.True(Lobby.Shown("Canvas/Teacher"));

            // The asserts below require page 1 to be Captured.
            InputScript.Drag(Lobby.Modes + "[1]", Lobby.Modes + "[0]");
            Assert.Null(GameObject.Find("Canvas/Teacher"));
            Assert.True(DynamicTutorialsController.Instance.GetTutorialByType(DynamicTutorialType.ModeChange_01).StateInfo.isCompleted);
            Assert.Equal(MatchType.Captured, MapSelectorPanel.SelectedMatchType);
            Assert.Equal(MatchType.Captured, SharedSingletons.NetworkController.MatchmakingController.ExpectedMatchData.RequestedMatchType);
            Assert.Equal(MatchType.Captured, Client.PlayerPrefsHandler.GetLastSelectedMatchType());
        }
    }
}
