/*
 * Tests seasons and levels. LogInAfterTheFirstSeason boots, waits for login and marks every
 * tutorial passed. It marks the change-name prompt as seen, gives stats for season index 0 and
 * waits for the main panel, which then offers the season rewards.
 * LevelsAreBoughtWithTheExperienceTheyCost sets EX directly and checks how much the level-up
 * spends.
 */
using System.Linq;
using Player;
using PlayFab;
using SolleTia.BackEnd;
using UnityEngine;
using Xunit;

namespace Game.Tests.Social
{
    public class SeasonsTests
    {
        private const string Claim = "Canvas/ClaimSeasonRewardsPanel";

        /// <summary>
        /// Starts as the start does, for a player who played in the first season, has passed
        /// the tutorials and seen the change-name prompt: the back end holds that as soon as the player has logged in.
        /// </summary>
        private static PlayFabBackEnd.Player LogInAfterTheFirstSeason()
        {
            BootScenes.Load();
            Assert.True(Lobby.Lobby.RunUntil(() => PlayFabCtrl.IsLogged));
            PlayFabBackEnd.Player me = PlayFabBackEnd.FindPlayer(PlayFabCtrl.PlayFabId);
            // Enum.GetValues boxes each value, and the int loop variable unboxes it, so this
            // assumes an int-based enum.
            foreach (int part in System.Enum.GetValues(typeof(UI.UGUI.TutorialType)))
            {
                me.Data["tutorial_" + part] = "1";
            }

            // Only the key's presence is written here.
            me.Data["changeNameViewed"] = "";
            me.ReadOnlyData["SeasonStats"] = "{\"seasonIndex\":0,\"maxRank\":6000,\"rankedGamesCount\":12}";
            // The main panel is the last window shown only after login has finished.
            Assert.True(Lobby.Lobby.RunUntil(() => UI.UGUI.WindowManager.GetLastPanelType() == UI.UGUI.PanelType.MatchGamePanel));
            return me;
        }

        [Fact]
        public void TheRewardsOfTheSeasonPlayedAreClaimedWhenItHasEnded()
        {
            PlayFabBackEnd.Player me = LogInAfterTheFirstSeason();
            Assert.True(Lobby.Lobby.RunUntil(() => GameObject.Find(Claim) != null));
            // The panel shows maxRank 6000 as the label "7".
            Assert.Contains("seasonMaxRankLabel: text \"7\"", InputScript.Show(Claim));

            InputScript.Click(Claim + "/OnClaimSeasonRewardsPressed");
            Assert.True(Lobby.Lobby.RunUntil(() => GameObject.Find(Claim + "/chestSlotObject") != null));
            // Three taps on the chest give two reward placeholders, two "SeasonReward-Gold" items
            // and 150 GD.
            for (int i = 0; i < 3; i++)
            {
                InputScript.Click(Claim + "/TapOnSeasonRewardChest");
            }

            Assert.True(Lobby.Lobby.RunUntil(() => Object.FindObjectsOfType<Assets.Scripts.Common.InventoryItem.SeasonRewardPlaceholderHandler>().Length == 2));
            Assert.Equal(2, me.Inventory.Count(i => i.ItemId == "SeasonReward-Gold"));
            Assert.Equal(150, me.Currency["GD"]);
            // The season after index 0 is recorded as the player's last season.
            Assert.Equal(1, PlayFabSeasonCtrl.LastPlayerSeasonId);

            InputScript.Click("Canvas/MatchGamePanel/OnStatistics");
            InputScript.Click("Canvas/StatisticsPanel/OnPressSeasonReward");
            string shown = InputScript.Show("Canvas/StatisticsPanel");
            // The season period reads "Jan 01 - Dec 31".
            Assert.Contains("seasonPeriodLabel: text \"Jan 01 - Dec 31\"", shown);
            Assert.Contains("remainingTimeLabel: text \"statistics_screen_season_remaining_time_label\"", shown);
        }

        [Fact]
        public void LevelsAreBoughtWithTheExperienceTheyCost()
        {
            Lobby.Lobby.Open();
            PlayFabBackEnd.Player me = PlayFabBackEnd.FindPlayer(PlayFabCtrl.PlayFabId);
            // The match server gave experience; the lobby reads the player's info again.
            me.Currency["EX"] = 450;
            PlayFabUserInfoCtrl.UpdateUserInfo();
            Assert.True(Lobby.Lobby.RunUntil(() => PlayFabUserInfoCtrl.currentLevel > 0));

            // 450 EX buys two levels and leaves 150, so the first two levels cost 300 together.
            Assert.Equal(2, PlayFabUserInfoCtrl.currentLevel);
            Assert.Equal(150, me.Currency["EX"]);
            Assert.Equal("2", me.ReadOnlyData["level"]);

            // 399 EX buys nothing, so level 3 costs more than 399, and the balance is left
            // untouched.
            me.Currency["EX"] = 399;
            PlayFabUserInfoCtrl.UpdateUserInfo();
            Lobby.Lobby.RunUntil(() => false, 10);
            Assert.Equal(2, PlayFabUserInfoCtrl.currentLevel);
            Assert.Equal(399, me.Currency["EX"]);
        }
    }
}
