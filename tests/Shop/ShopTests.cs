using Network.Purchases;
using Player;
using UI.UGUI;
using UnityEngine.Purchasing;
using Xunit;
using static Game.Tests.Lobby.Lobby;

namespace Game.Tests.Shop
{
    public class ShopTests
    {
        private const string Grid = Shop.Panel + "/scroll/grid/";
        private const string Buy = Shop.Panel + "/OnBuy";

        [Fact]
        public void TheDetailsTabListsItsPackAtItsPriceAndBuyingItWithMoneyDebitsAndGrants()
        {
            Shop.Open("Details");
            Assert.Equal("600", Text(Grid + "DetailsPack/price"));
            Assert.Equal("100", Text(Grid + "DetailsPack/rewardLabel"));

            Assert.True(ClickUntil(Buy, () => Shown(Buy) && Text("Canvas/CurrencyDisplay/GD") == "150", 60));
            Assert.Equal(400, Shop.Balance("MO"));
            Assert.Contains(Me.Inventory, i => i.ItemId == "DetailsPack");
        }

        [Fact]
        public void WithTooLittleMoneyTheShopTurnsToItsMoneyTabAndNothingIsBought()
        {
            // Short as the client knows the balance: no request is sent.
            Shop.Open("Details");
            Assert.True(ClickUntil(Buy, () => Shown(Buy), 60));
            InputScript.Click(Buy);
            Shop.Frames(30);
            Assert.True(ShopPanel.HardCategorySelected);
            Assert.Equal(400, Shop.Balance("MO"));
            Assert.Single(Me.Inventory, i => i.ItemId == "DetailsPack");

            // Short as the back end knows it: its refusal turns the shop the same way.
            Shop.Open("Details");
            Me.Currency["MO"] = 100;
            Assert.True(ClickUntil(Buy, () => ShopPanel.HardCategorySelected, 60));
            Assert.Equal(100, Shop.Balance("MO"));
            Assert.DoesNotContain(Me.Inventory, i => i.ItemId == "DetailsPack");
        }

        [Fact]
        public void ARealMoneyPackGoesToTheStoreWhichAnswersUnpaidAndNothingIsGranted()
        {
            Shop.Open("Money");
            Assert.Equal("100", Text(Grid + "solletia.flex.su.bills100/rewardLabel"));

            InputScript.Click(Buy);
            Assert.False(Shown(Buy)); // waiting for the store
            Assert.True(Lobby.Lobby.RunUntil(() => Shown(Buy)));
            Assert.False(PurchaseTicketsContainer.HasTickets());
            Assert.Equal(1000, Shop.Balance("MO"));
        }

        [Fact]
        public void AStorePaymentWhoseReceiptTheBackEndRejectsGrantsNothingAndClosesItsTicket()
        {
            Shop.Open("Money");
            UnityPurchasing.AnswerNextPurchasePaid("{\"Payload\":\"{\\\"json\\\":\\\"order-1\\\",\\\"signature\\\":\\\"signed\\\"}\"}");

            InputScript.Click(Buy);
            Assert.False(Shown(Buy)); // waiting for the store, then for the receipt's check
            // The rejected receipt fails the ticket for good: it is closed with BuyCallBack(false), which shows the buy button again.
            Assert.True(Lobby.Lobby.RunUntil(() => !PurchaseTicketsContainer.HasTickets() && Shown(Buy), 120));
            Assert.Equal(1000, Shop.Balance("MO"));
            Assert.DoesNotContain(Me.Inventory, i => i.ItemId == "solletia.flex.su.bills100");
        }
    }
}
