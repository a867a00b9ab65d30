using Core.Matchmaking;
using Player;
using PlayFab;
using SolleTia.BackEnd;
using Tutorial.DynamicTutorial;
using UI.UGUI;
using UnityEngine;
using Xunit;

namespace Game.Tests.Notifications
{
    public class PopupsTests
    {
        /// <summary>The lobby of a player who has played the tutorial's parts, as their ends save them.</summary>
        internal static void OpenAfterTutorial()
        {
            Lobby.Lobby.Open();
            foreach (TutorialType part in new[] { TutorialType.TutorialCombat, TutorialType.TutorialAbilitiesAndWeapons, TutorialType.TutorialReinforcementsAndTowers, TutorialType.TutorialCharacterUpgrade })
            {
                TutorialManager.FinishTutorialPart(part, part == TutorialType.TutorialCharacterUpgrade);
            }

            EngineLoop.RunFrames(5);
        }

        [Fact]
        public void TheLoginPopupShowsOnceAtTheMatchPanelAndTheBackEndKeepsItSeen()
        {
            OpenAfterTutorial();
            PlayFabBackEnd.Player player = PlayFabBackEnd.FindPlayer(PlayFabCtrl.PlayFabId);

            InputScript.Click("Canvas/MatchGamePanel/Activate");
            Assert.NotNull(GameObject.Find("Canvas/ChangeNameWindow"));
            Assert.True(WindowManager.PopupWindowsInProcessing);
            EngineLoop.RunFrames(5);
            Assert.True(player.Data.ContainsKey("changeNameViewed"));

            InputScript.Click("Canvas/ChangeNameWindow/OnPressCloseButton");
            Assert.Null(GameObject.Find("Canvas/ChangeNameWindow"));
            // The season's window, queued behind it, waits for the season's data (a new player has none) and is given up.
            Assert.True(Lobby.Lobby.RunUntil(() => !WindowManager.PopupWindowsInProcessing, 300));

            InputScript.Click("Canvas/MatchGamePanel/Activate");
            Assert.Null(GameObject.Find("Canvas/ChangeNameWindow"));
        }

        [Fact]
        public void PopupsWaitWhileATutorialPartIsLeft()
        {
            Lobby.Lobby.Open();

            InputScript.Click("Canvas/MatchGamePanel/Activate");
            Assert.Null(GameObject.Find("Canvas/ChangeNameWindow"));
            Assert.Null(GameObject.Find("Canvas/Teacher"));
        }

        [Fact]
        public void TheTutorialPopupsOfAMatchTypeAreCountedInTheBackEndUpToTheTitlesLimit()
        {
            Lobby.Lobby.Open();
            PlayFabBackEnd.Player player = PlayFabBackEnd.FindPlayer(PlayFabCtrl.PlayFabId);
            // The title's limits are raised for capture points; the game reloads the title data.
            PlayFabBackEnd.TitleData["inGamePopupsSettings"] = "{\"ShowsMaxCountMapDM\":1,\"ShowsMaxCountMapCP\":5}";
            PlayFabUserInfoCtrl.UpdateUserInfo(null, loadTitleData: true);
            EngineLoop.RunFrames(5);

            Assert.True(PlayFabInGamePopupsCtrl.CanShowTutorialPopupsByLimits(MatchType.DeathMatch));
            PlayFabInGamePopupsCtrl.IncrementPopupsShows(MatchType.DeathMatch);
            Assert.True(Lobby.Lobby.RunUntil(() => !PlayFabInGamePopupsCtrl.CanShowTutorialPopupsByLimits(MatchType.DeathMatch), 30));
            Assert.Contains("\"showsCountMapDM\":1", player.ReadOnlyData["ConditionsKingdom"]);
            Assert.True(PlayFabInGamePopupsCtrl.CanShowTutorialPopupsByLimits(MatchType.Captured));
            Assert.False(PlayFabInGamePopupsCtrl.CanShowTutorialPopupsByLimits(MatchType.WaterDefence));
        }
    }
}
