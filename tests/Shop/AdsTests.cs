/*
 * Checks the shop's free-currency ad button, with the next ad result set by
 * Advertisement.AnswerNextShow. With no result set, the button is disabled and clicking it grants
 * nothing. A Finished ad adds 50 GD and records the attempts left. A skipped or failed ad adds
 * nothing and writes no record. With no attempts left, the button says none is available.
 */
using Player;
using UnityEngine.Advertisements;
using Xunit;
using static Game.Tests.Lobby.Lobby;

namespace Game.Tests.Shop
{
    public class AdsTests
    {
        private const string AdsButton = Shop.Panel + "/freeSoftAdsButton";

        [Fact]
        public void NoAdIsReadySoTheButtonIsDisabledAndOnlyAFinishedAdIsRewarded()
        {
            Shop.Open("Details");
            Assert.Contains("button disabled", InputScript.Show(AdsButton));
            InputScript.Click(AdsButton);
            Shop.Frames(5);
            // GD stays at its starting 50.
            Assert.Equal(50, Shop.Balance("GD"));

            Advertisement.AnswerNextShow(ShowResult.Finished);
            Shop.Open("Details");
            Assert.DoesNotContain("button disabled", InputScript.Show(AdsButton));
            // Clicks until the display reads 100: the starting 50 plus the 50 reward.
            Assert.True(ClickUntil(AdsButton, () => Text("Canvas/CurrencyDisplay/GD") == "100", 60));
            Assert.Equal(100, Shop.Balance("GD"));
            // One finished view leaves two attempts.
            Assert.Contains("\"AttemptsLeft\":2", Me.ReadOnlyData["adsPlayerInfo"]);
        }

        [Theory]
        [InlineData(ShowResult.Skipped)]
        [InlineData(ShowResult.Failed)]
        public void AnAdThatDidNotFinishIsNotRewarded(ShowResult result)
        {
            Advertisement.AnswerNextShow(result);
            Shop.Open("Details");
            InputScript.Click(AdsButton);
            Shop.Frames(10);
            Assert.Equal(50, Shop.Balance("GD"));
            // With no record written, an unfinished ad uses no attempt.
            Assert.False(Me.ReadOnlyData.ContainsKey("adsPlayerInfo"));
        }

        [Fact]
        public void WithTheDaysViewsUsedUpTheButtonSaysNoneIsAvailable()
        {
            Shop.Open();
            Me.ReadOnlyData["adsPlayerInfo"] = "{\"AttemptsLeft\":0}";
            // The record is written straight into the player data and reloaded, so the shop reads
            // 0 attempts once the Details tab opens again.
            SolleTia.BackEnd.PlayFabUserInfoCtrl.UpdateUserInfo();
            Shop.Frames(5);
            InputScript.Click(Shop.Panel + "/Details");
            Assert.Contains("text \"advertisement_not_available\"", InputScript.Show(AdsButton));
            Assert.Contains("button disabled", InputScript.Show(AdsButton));
        }
    }
}
