using System.Linq;
using Player;
using PlayFab;
using PlayFab.Json;
using SolleTia.BackEnd;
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
            PlayFabBackEnd.CloudScripts["claimQuestReward"] = call => { claims++; return claim(call); };
            // The match server counted three wins.
            me.ReadOnlyData["quests"] = me.ReadOnlyData["quests"].Replace("\"wins\":0", "\"wins\":3");
            PlayFabUserInfoCtrl.UpdateUserInfo();

            InputScript.Click("Canvas/MatchGamePanel/OnChallenge");
            Assert.True(Lobby.Lobby.RunUntil(() => InputScript.Show("Canvas/QuestsPanel").Contains("progressLabel: text \"3/3\"")));
            Assert.Contains(Quest + "/progressLabel: text \"1/1\"", InputScript.Show("Canvas/QuestsPanel"));

            InputScript.Click(Quest + "/claimRewardButton");
            Assert.True(Lobby.Lobby.RunUntil(() => PlayFabUserInfoCtrl.currentLevel == 1));
            Assert.Equal(1, claims);
            Assert.Equal(50, me.Currency["EX"]);

            InputScript.Click(Quest + "/claimRewardButton");
            Assert.True(Lobby.Lobby.RunUntil(() => InputScript.Show("Canvas/CurrencyDisplay/MO").Contains("\"1100\"")));
            Assert.Equal(2, claims);
            Assert.Empty(PlayFabQuestsCtrl.Instance.InGameQuestsInfo.quests);
            Assert.DoesNotContain("Quest(Clone)", InputScript.Show("Canvas/QuestsPanel"));
        }
    }
}
