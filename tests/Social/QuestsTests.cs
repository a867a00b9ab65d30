/*
 * Tests quests at both ends. The first test edits the quests JSON in read-only data to count three
 * wins. It then claims two finished quests from the quests panel and counts calls to the wrapped
 * "claimQuestReward" cloud script. The second test wins a match after building one tower. It
 * checks the per-quest progress the lobby collects and the pop-ups shown in order afterwards.
 */
using System.Linq;
using Core;
using MatchServer;
using Player;
using PlayFab;
using PlayFab.Json;
using SolleTia.BackEnd;
using UnityEngine;
using Xunit;

namespace Game.Tests.Social
{
    public class QuestsTests
    {
        private const string Quest = "Canvas/QuestsPanel/questsContainer/Quest(Clone)";

        [Fact]
        public void FinishedQuestsAreClaimedOnceIntoTheCurrencies()
        {
            Lobby.Lobby.Open();
            PlayFabBackEnd.Player me = PlayFabBackEnd.FindPlayer(PlayFabCtrl.PlayFabId);
            var claims = 0;
            var claim = PlayFabBackEnd.CloudScripts["claimQuestReward"];
            // Wraps the cloud script so that every call is counted but still runs the original.
            PlayFabBackEnd.CloudScripts["claimQuestReward"] = call => { claims++; return claim(call); };
            // The match server counted three wins.
            me.ReadOnlyData["quests"] = me.ReadOnlyData["quests"].Replace("\"wins\":0", "\"wins\":3");
            PlayFabUserInfoCtrl.UpdateUserInfo();

            InputScript.Click("Canvas/MatchGamePanel/OnChallenge");
            // The wins quest shows 3/3, and another quest already reads 1/1.
            Assert.True(Lobby.Lobby.RunUntil(() => InputScript.Show("Canvas/QuestsPanel").Contains("progressLabel: text \"3/3\"")));
            Assert.Contains(Quest + "/progressLabel: text \"1/1\"", InputScript.Show("Canvas/QuestsPanel"));

            InputScript.Click(Quest + "/claimRewardButton");
            Assert.True(Lobby.Lobby.RunUntil(() => PlayFabUserInfoCtrl.currentLevel == 1));
            // The first claim gives 50 EX, enough for level 1, through exactly one script call.
            Assert.Equal(1, claims);
            Assert.Equal(50, me.Currency["EX"]);

            InputScript.Click(Quest + "/claimRewardButton");
            Assert.True(Lobby.Lobby.RunUntil(() => InputScript.Show("Canvas/CurrencyDisplay/MO").Contains("\"1100\"")));
            Assert.Equal(2, claims);
            // After both claims, only the unfinished towers quest remains.
            Assert.Equal("quest-towers", PlayFabQuestsCtrl.Instance.InGameQuestsInfo.quests.Single().id); // not finished
            Assert.Contains(Quest + "/progressLabel: text \"0/1\"", InputScript.Show("Canvas/QuestsPanel"));
        }

        [Fact]
        public void AMatchsWinAndTowerMoveTheQuestsThatCountThemAndTheLobbyCollectsTheProgress()
        {
            Battle.Battle.JoinWithLoadout();
            Battle.TowersTests.TapTower();
            // Waits until the tapped tower occupies exactly one node of the single creatable area.
            Assert.True(Lobby.Lobby.RunUntil(() => SharedSingletons.Game.ModeData.BuildableAreasController.CreatableAreas.Single().OccupiedNodesIndexes.Count == 1, 10));
            Server.Finish(Team.Team0); // the game's rules, which the server does not hold, name the winner

            Assert.True(Lobby.Lobby.RunUntil(() => GameObject.Find(Battle.ResultScreenTests.Results + "/toLobbyButton") != null));
            InputScript.Click(Battle.ResultScreenTests.Results + "/toLobbyButton");
            // Each of the two quests that count wins and towers moved by one.
            Assert.True(Lobby.Lobby.RunUntil(() => PlayFabQuestsCtrl.Instance.ChangedQuests.Count == 2));
            Assert.Equal(1, PlayFabQuestsCtrl.Instance.ChangedQuests["quest-wins"]);
            Assert.Equal(1, PlayFabQuestsCtrl.Instance.ChangedQuests["quest-towers"]);
            // The lobby's pop-ups, one after another: the change name window, then the quests that the match moved.
            Assert.True(Lobby.Lobby.RunUntil(() => Lobby.Lobby.Shown("Canvas/ChangeNameWindow")));
            InputScript.Click("Canvas/ChangeNameWindow/OnPressCloseButton");
            Assert.True(Lobby.Lobby.RunUntil(() => Lobby.Lobby.Shown("Canvas/QuestRewardPanel")));
            Assert.True(Lobby.Lobby.RunUntil(() => InputScript.Show("Canvas/QuestRewardPanel").Contains("progressLabel: text \"1/1\""), 120));
        }
    }
}
