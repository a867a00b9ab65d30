/*
 * Redeems coupons through the Coupons helper and checks grants, errors, the external link and the
 * news. The first test checks that a valid code shows a card and adds DetailsPack, with 150 GD
 * after leaving the panel. It captures Unity's log to check that the link click logs its OpenURL
 * message and that opening the news logs no exception. The second test redeems the code once, then
 * redeems a used or unknown code and checks the error with nothing granted.
 */
using System.Collections.Generic;
using Player;
using UnityEngine;
using Xunit;
using static Game.Tests.Lobby.Lobby;

namespace Game.Tests.Shop
{
    public class CouponsNewsTests
    {
        [Fact]
        public void ACouponGrantsItsItemsTheNewsShowAndALinkOpensItsAddress()
        {
            Shop.Open();
            Coupons.Redeem("GIFT#0");
            Assert.True(Shown(Coupons.Panel + "/cardsGrid/Card(Clone)"));
            Assert.Contains(Me.Inventory, i => i.ItemId == "DetailsPack");
            InputScript.Click(Coupons.Panel + "/OnBack");
            Assert.True(Lobby.Lobby.RunUntil(() => Text("Canvas/CurrencyDisplay/GD") == "150"));

            var log = new List<(string message, LogType type)>();
            Application.LogCallback logged = (message, trace, type) => log.Add((message, type));
            // Subscribed before the link click and removed after the news tab click, so the log
            // covers both actions.
            Application.logMessageReceived += logged;
            InputScript.Click("Canvas/MatchGamePanel/YoutubeLink/onLinkPressed");
            // The link is checked by the OpenURL message it logs.
            Assert.Contains(("Application.OpenURL: https://www.youtube.com/@example.shooter", LogType.Log), log);

            InputScript.Click("Canvas/MatchGamePanel/OnLibrary");
            Shop.Frames(2);
            InputScript.Click("Canvas/LibraryPanel/NewsTab");
            Application.logMessageReceived -= logged;
            const string news = "Canvas/LibraryPanel/TitleNewsPanel/nesContainer/News(Clone)";
            Assert.Equal("Season opens", Text(news + "/titleLabel"));
            Assert.Equal("The new season starts today.", Text(news + "/dataLabel"));
            Assert.DoesNotContain(log, entry => entry.type == LogType.Exception); // the news are marked read
        }

        [Theory]
        [InlineData("GIFT#0", "coupon_already_redeemed")]
        [InlineData("NOSUCH", "coupon_code_not_found")]
        public void AUsedOrUnknownCodeShowsItsErrorAndGrantsNothing(string code, string error)
        {
            Shop.Open();
            // Redeeming this code first makes the same code in the first case an already-used one.
            Coupons.Redeem("GIFT#0");
            InputScript.Click(Coupons.Panel + "/OnBack");
            // Reopening the panel here means Redeem finds it shown and goes straight to typing the
            // code.
            InputScript.Click("Canvas/MatchGamePanel/OnRedeemPanel");

            Coupons.Redeem(code);
            Assert.Equal(error, Text(Coupons.Panel + "/errorsBlock/errorDescriptionLabel"));
            // Still one DetailsPack and 150 GD: the second attempt granted nothing.
            Assert.Single(Me.Inventory, i => i.ItemId == "DetailsPack");
            Assert.Equal(150, Shop.Balance("GD"));
        }
    }
}
