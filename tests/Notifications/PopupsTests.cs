/*
 * Checks the lobby's pop-ups, each raised by clicking the match panel's Activate. The change-name
 * window shows once per player and waits while a tutorial part is left. From level 11 the water
 * defence tutorial offer comes before it. A won match's chest and the miner pop-ups also show, the
 * miner ones once a session. The tests set up state by writing the back end's player or title
 * data, reloading through the user info or inventory controllers and running frames. NewSession
 * clears the miner's shown flag so that its pop-up can show again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
        [Fact]
        public void TheLoginPopupShowsOnceAtTheMatchPanelAndTheBackEndKeepsItSeen()
        {
            Lobby.Lobby.Open();
            PlayFabBackEnd.Player player = PlayFabBackEnd.FindPlayer(PlayFabCtrl.PlayFabId);

            InputScript.Click("Canvas/MatchGamePanel/Activate");
            Assert.NotNull(GameObject.Find("Canvas/ChangeNameWindow"));
            // While the window is open, the window manager reports pop-ups in processing.
            Assert.True(WindowManager.PopupWindowsInProcessing);
            EngineLoop.RunFrames(5);
            // Five frames let the seen flag reach the back end as changeNameViewed.
            Assert.True(player.Data.ContainsKey("changeNameViewed"));

            InputScript.Click("Canvas/ChangeNameWindow/OnPressCloseButton");
            Assert.Null(GameObject.Find("Canvas/ChangeNameWindow"));
            Assert.False(WindowManager.PopupWindowsInProcessing);

            InputScript.Click("Canvas/MatchGamePanel/Activate");
            // Once seen, the window does not open again on the next Activate.
            Assert.Null(GameObject.Find("Canvas/ChangeNameWindow"));
        }

        [Fact]
        public void PopupsWaitWhileATutorialPartIsLeft()
        {
            // OpenNew stops before the tutorial is played, so its parts remain and the pop-up
            // waits.
            Lobby.Lobby.OpenNew();

            InputScript.Click("Canvas/MatchGamePanel/Activate");
            Assert.Null(GameObject.Find("Canvas/ChangeNameWindow"));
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
            // After one DM show the limit of 1 is reached, and the count is saved in the
            // ConditionsKingdom read-only data.
            Assert.True(Lobby.Lobby.RunUntil(() => !PlayFabInGamePopupsCtrl.CanShowTutorialPopupsByLimits(MatchType.DeathMatch), 30));
            Assert.Contains("\"showsCountMapDM\":1", player.ReadOnlyData["ConditionsKingdom"]);
            Assert.True(PlayFabInGamePopupsCtrl.CanShowTutorialPopupsByLimits(MatchType.Captured));
            // The same check returns false for water defence.
            Assert.False(PlayFabInGamePopupsCtrl.CanShowTutorialPopupsByLimits(MatchType.WaterDefence));
        }

        [Fact]
        public void FromLevelElevenTheWaterDefenceTutorialIsOfferedFirstAndOnceDeclinedStaysPassed()
        {
            Lobby.Lobby.Open();
            PlayFabBackEnd.Player player = Lobby.Lobby.Me;
            // The server has raised the player to level 11; the game reloads the player's data.
            Assert.True(Lobby.Lobby.RaiseLevel(11, 30));

            InputScript.Click("Canvas/MatchGamePanel/Activate");
            // The offer's label holds the start_water_defence_tutorial_label key, and the
            // change-name window waits behind it.
            Assert.Equal("start_water_defence_tutorial_label", GameObject.Find("Canvas/StartWaterDefenceTutorialWindow/warningLabel").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Null(GameObject.Find("Canvas/ChangeNameWindow"));

            InputScript.Click("Canvas/StartWaterDefenceTutorialWindow/OnShowWaterDefenceTutorialDecline");
            Assert.Null(GameObject.Find("Canvas/StartWaterDefenceTutorialWindow"));
            Assert.NotNull(GameObject.Find("Canvas/ChangeNameWindow"));
            EngineLoop.RunFrames(5);
            // Declining saves TutorialPassed under tutorial_ plus the number of the water defence
            // schematic tutorial type.
            Assert.Equal(((int)TutorialState.TutorialPassed).ToString(), player.Data["tutorial_" + (int)TutorialType.TutorialGameModeWaterDefenseSchematic]);

            InputScript.Click("Canvas/ChangeNameWindow/OnPressCloseButton");
            InputScript.Click("Canvas/MatchGamePanel/Activate");
            Assert.Null(GameObject.Find("Canvas/StartWaterDefenceTutorialWindow"));
        }

        [Fact]
        public void AWonMatchsChestPopsUpInTheLobbyAndItsChanceIsUsedUpInTheBackEnd()
        {
            Lobby.Lobby.Open();
            InputScript.Click("Canvas/MatchGamePanel/Activate");
            InputScript.Click("Canvas/ChangeNameWindow/OnPressCloseButton");
            PlayFabBackEnd.Player player = PlayFabBackEnd.FindPlayer(PlayFabCtrl.PlayFabId);
            // The server has counted a won match's chest; the game reloads the player's data on the way back to the lobby.
            player.ReadOnlyData["ChestDrop"] = "{\"winMatch\":1}";
            PlayFabUserInfoCtrl.UpdateUserInfo();
            EngineLoop.RunFrames(5);

            InputScript.Click("Canvas/MatchGamePanel/Activate");
            Assert.NotNull(GameObject.Find("Canvas/GrantRewardChestPanel"));
            // Allows up to 200 frames for the open-chest panel to deal its cards.
            Assert.True(Lobby.Lobby.RunUntil(() => GameObject.Find("Canvas/OpenChestPanel/cardsGrid/Card(Clone)") != null, 200));
            Assert.Equal("{\"winMatch\":0}", player.ReadOnlyData["ChestDrop"]);
            Assert.Contains(player.Inventory, i => i.ItemId == "Consum-Medkit");

            // Each card is clicked through its button's onClick, then one frame runs before the
            // panel is closed.
            foreach (Transform card in GameObject.Find("Canvas/OpenChestPanel/cardsGrid").transform)
            {
                card.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            }

            EngineLoop.RunFrame();
            InputScript.Click("Canvas/OpenChestPanel/OnCloseButton");
            Assert.Null(GameObject.Find("Canvas/GrantRewardChestPanel"));
            InputScript.Click("Canvas/MatchGamePanel/Activate");
            Assert.Null(GameObject.Find("Canvas/GrantRewardChestPanel"));
        }

        /// <summary>The miner pop-ups show once in a session of the app: this one starts anew.</summary>
        private static void NewSession()
        {
            // Only PopupShowed is reset, so the rest of the game's state stays as it is.
            typeof(PlayFabMinerCtrl).GetProperty(nameof(PlayFabMinerCtrl.PopupShowed)).SetValue(null, false);
        }

        [Fact]
        public void TheActiveMinersReadyPartPopsUpAfterTheLoginPopupAndIsGivenOutByTheBackEnd()
        {
            Lobby.Lobby.Open();
            PlayFabBackEnd.Player player = PlayFabBackEnd.FindPlayer(PlayFabCtrl.PlayFabId);
            // The store has been paid for the miner, which gives out its first part; a day later the next part is due.
            PlayFabBackEnd.Grant(player, "5", PlayFabBackEnd.FindCatalogItem("5", "solletia.flex.su.miner11"));
            PlayFabInventoryCtrl.UpdateInventory();
            Assert.True(Lobby.Lobby.RunUntil(() => PlayFabMinerCtrl.GetActiveMinerInfo()?.IsMinerActivated == true, 60));
            // Moves the date of the last part one hour into the past, after which IsNextPartReady
            // reports the next part as due.
            player.Inventory.Single(i => i.ItemClass == "Miner").CustomData["DateOfReceiptOfPart"] = DateTimeOffset.UtcNow.AddHours(-1).ToUnixTimeMilliseconds().ToString();
            PlayFabInventoryCtrl.UpdateInventory();
            Assert.True(Lobby.Lobby.RunUntil(() => PlayFabMinerCtrl.GetActiveMinerInfo()?.IsNextPartReady() == true, 30));
            // The session is reset after the setup so the miner pop-up can show on the next
            // Activate.
            NewSession();

            InputScript.Click("Canvas/MatchGamePanel/Activate");
            InputScript.Click("Canvas/ChangeNameWindow/OnPressCloseButton");
            Assert.NotNull(GameObject.Find("Canvas/MinerInfoPanel/content"));
            InputScript.Click("Canvas/MinerInfoPanel/content/minerInfoContainer/Miner(Clone)/OnClickClaimButton");
            Assert.True(Lobby.Lobby.RunUntil(() => GameObject.Find("Canvas/MinerInfoPanel/content") == null, 60));
            // The claim is given out by the back end: GD must reach 50 + 20 + 20 = 90.
            Assert.Equal(50 + 20 + 20, player.Currency["GD"]);
            // After the claim the session's miner pop-up counts as shown.
            Assert.True(PlayFabMinerCtrl.PopupShowed);
        }

        [Fact]
        public void TheMinerForSalePopsUpFromLevelThreeOnceASession()
        {
            Lobby.Lobby.Open();
            PlayFabBackEnd.FindPlayer(PlayFabCtrl.PlayFabId).ReadOnlyData["level"] = "2";
            PlayFabUserInfoCtrl.UpdateUserInfo();
            // Waits for both the level and the miners' info to load before the session is reset.
            Assert.True(Lobby.Lobby.RunUntil(() => PlayFabUserInfoCtrl.currentLevel == 2 && PlayFabMinerCtrl.HasMinersInfo, 60));
            NewSession();

            InputScript.Click("Canvas/MatchGamePanel/Activate");
            InputScript.Click("Canvas/ChangeNameWindow/OnPressCloseButton");
            Assert.NotNull(GameObject.Find("Canvas/MinerPopupWindow/minerInfoContainer/Miner(Clone)"));
            InputScript.Click("Canvas/MinerPopupWindow/HideWindow");
            Assert.Null(GameObject.Find("Canvas/MinerPopupWindow"));

            InputScript.Click("Canvas/MatchGamePanel/Activate");
            // Once hidden, the for-sale window stays away for the rest of the session.
            Assert.Null(GameObject.Find("Canvas/MinerPopupWindow"));
        }
    }
}
