/*
 * Opens the shop's Offers tab and buys the starter offer with MO. The first test checks price and
 * contents, clicks until the offer leaves the list, and then checks balances and the bought panel.
 * A new refresh must not bring the offer back. The second lowers MO below the price: the button
 * hides while the purchase waits, then returns with balances unchanged and no bought panel.
 */
using Player;
using Xunit;
using static Game.Tests.Lobby.Lobby;

namespace Game.Tests.Shop
{
    public class OffersTests
    {
        private const string Offer = Shop.Panel + "/offersScrollView/offersContainer/0001starter";

        [Fact]
        public void TheRefreshedOfferIsShownAndBuyingItWithMoneyGrantsItsContentsAndRemovesIt()
        {
            Shop.Open("Offers");
            Assert.Equal("200", Text(Offer + "/MOButton/price"));
            Assert.Equal("100", Text(Offer + "/OfferSlot(Clone)/bigSlotDescription"));

            Assert.True(ClickUntil(Offer + "/MOButton", () => !Shown(Offer), 60));
            // 800 after a price of 200 means MO started at 1000.
            Assert.Equal(800, Shop.Balance("MO"));
            // GD is the 100 from the offer's big slot on top of a starting 50.
            Assert.Equal(150, Shop.Balance("GD"));
            Assert.Equal("offers_purchase_successful", Text("Canvas/OfferBoughtInfoPanel/content/offerInfoContainer/0001starter/titleText"));

            // A new refresh does not bring the sold-out offer back.
            UI.UGUI.Offers.PlayFabOffersCtrl.UpdateOffers();
            Shop.Frames(5);
            Assert.False(UI.UGUI.Offers.PlayFabOffersCtrl.Offers.ContainsKey("starter"));
        }

        [Fact]
        public void AnOfferThatTheMoneyDoesNotCoverIsNotSoldAndStays()
        {
            Shop.Open("Offers");
            // Set after the shop opens, to 100, below the 200 price.
            Me.Currency["MO"] = 100;

            InputScript.Click(Offer + "/MOButton");
            // Right after the click the button hides while the purchase is pending.
            Assert.False(Shown(Offer + "/MOButton")); // waiting for the purchase
            Assert.True(Lobby.Lobby.RunUntil(() => Shown(Offer + "/MOButton")));
            Assert.Equal(100, Shop.Balance("MO"));
            Assert.Equal(50, Shop.Balance("GD"));
            Assert.False(Shown("Canvas/OfferBoughtInfoPanel/content"));
        }
    }
}
