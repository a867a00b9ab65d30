/*
 * Drives the shop's premium tab through the lobby and checks the premium end time that the
 * player's read-only data holds under "premiumTime". One test redeems a coupon and waits for
 * PlayFabPremiumCtrl to report premium. One writes an end time already past and reloads the user
 * info. The third clicks the premium ad button, first without premium and then with it. Millis
 * gives the milliseconds since the Unix epoch, the form in which "premiumTime" is written and
 * compared.
 */
using System;
using Player;
using SolleTia.BackEnd;
using UnityEngine.Advertisements;
using Xunit;
using static Game.Tests.Lobby.Lobby;

namespace Game.Tests.Shop
{
    public class PremiumTests
    {
        /// <summary>
        /// Unity names an instantiated prefab with a "(Clone)" suffix, so the path names the panel
        /// the shop creates.
        /// </summary>
        private const string PremiumPanel = Shop.Panel + "/premiumContentHolder/PremiumInfoPanel(Clone)";

        [Fact]
        public void APremiumItemIsActivatedAndPremiumRunsForItsTime()
        {
            Shop.Open();
            Coupons.Redeem("PREMIUM7#0");

            // Redeeming completes over later frames, so the test runs frames until premium is
            // reported instead of checking at once.
            Assert.True(Lobby.Lobby.RunUntil(PlayFabPremiumCtrl.UserHasPremium));
            TimeSpan left = PlayFabPremiumCtrl.GetUserPremiumTime();
            // Time passes between the grant and this read, so the remaining time is just under
            // seven days; the lower bound of 6.99 days allows about 14 minutes.
            Assert.InRange(left.TotalDays, 6.99, 7);
            // The redeemed item is used up on activation, not kept in the inventory.
            Assert.DoesNotContain(Me.Inventory, i => i.ItemClass == "premium");
        }

        [Fact]
        public void APremiumTimeThatHasRunOutShowsAsNone()
        {
            Shop.Open();
            // An end time 60000 ms, one minute, before now, written as a decimal string of epoch
            // milliseconds.
            Me.ReadOnlyData["premiumTime"] = (Millis(DateTime.UtcNow) - 60000).ToString();
            PlayFabUserInfoCtrl.UpdateUserInfo();
            Shop.Frames(5);
            // The key is still there, so the missing premium comes from the time having passed,
            // not from absent data.
            Assert.True(PlayFabUserInfoCtrl.userReadOnlyData.ContainsKey("premiumTime"));
            Assert.False(PlayFabPremiumCtrl.UserHasPremium());
            Assert.True(PlayFabPremiumCtrl.GetUserPremiumTime() < TimeSpan.Zero);
        }

        [Fact]
        public void ThePremiumAdWarnsWithoutPremiumAndProlongsItWithPremium()
        {
            // Queued before the shop opens so that the ad shown on the click reports Finished.
            Advertisement.AnswerNextShow(ShowResult.Finished);
            Shop.Open("Premium");
            Assert.Equal("30 common_days", Text(PremiumPanel + "/premiumsContainer/Premium(Clone)/daysText"));
            InputScript.Click(PremiumPanel + "/premiumAdsButton");
            Shop.Frames(5);
            Assert.True(Shown(Shop.Panel + "/noPremiumAdsWarning"));
            // Without premium, a finished ad only shows the warning and writes no end time.
            Assert.False(Me.ReadOnlyData.ContainsKey("premiumTime"));

            Coupons.Redeem("PREMIUM7#0");
            Assert.True(Lobby.Lobby.RunUntil(PlayFabPremiumCtrl.UserHasPremium));
            long before = long.Parse(Me.ReadOnlyData["premiumTime"]);
            // Redeeming left the redeem panel open, so the test goes back to the lobby and into
            // the premium tab again.
            InputScript.Click("Canvas/RedeemPanel/OnBack");
            InputScript.Click("Canvas/MatchGamePanel/OnShop");
            Shop.Frames(2);
            InputScript.Click(Shop.Panel + "/Premium");
            Assert.True(ClickUntil(PremiumPanel + "/premiumAdsButton", () => long.Parse(Me.ReadOnlyData["premiumTime"]) > before, 60));
            // Each ad adds exactly one hour: 60 * 60000 = 3,600,000 ms, so an end time of
            // 1,000,000 becomes 4,600,000.
            Assert.Equal(before + 60 * 60000, long.Parse(Me.ReadOnlyData["premiumTime"]));
        }

        /// <summary>
        /// DateTime subtraction ignores Kind, so with a UTC argument this yields Unix epoch
        /// milliseconds; the cast drops any fraction.
        /// </summary>
        private static long Millis(DateTime time)
        {
            return (long)(time - new DateTime(1970, 1, 1)).TotalMilliseconds;
        }
    }
}
