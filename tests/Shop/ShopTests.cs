using Network.Purchases;
using Player;
using UI.UGUI;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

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
            Assert.Equal("600", Shop.Text(Grid + "DetailsPack/price"));
            Assert.Equal("100", Shop.Text(Grid + "DetailsPack/rewardLabel"));

            Assert.True(Shop.ClickUntil(Buy, () => Shop.Shown(Buy) && Shop.Text("Canvas/CurrencyDisplay/GD") == "150"));
            Assert.Equal(400, Shop.Balance("MO"));
            Assert.Contains(Shop.Player.Inventory, i => i.ItemId == "DetailsPack");
        }

        [Fact]
        public void WithTooLittleMoneyTheShopTurnsToItsMoneyTabAndNothingIsBought()
        {
            // Short as the client knows the balance: no request is sent.
            Shop.Open("Details");
            Assert.True(Shop.ClickUntil(Buy, () => Shop.Shown(Buy)));
            InputScript.Click(Buy);
            Shop.Frames(30);
            Assert.True(ShopPanel.HardCategorySelected);
            Assert.Equal(400, Shop.Balance("MO"));
            Assert.Single(Shop.Player.Inventory, i => i.ItemId == "DetailsPack");

            // Short as the back end knows it: its refusal turns the shop the same way.
            Shop.Open("Details");
            Shop.Player.Currency["MO"] = 100;
            Assert.True(Shop.ClickUntil(Buy, () => ShopPanel.HardCategorySelected));
            Assert.Equal(100, Shop.Balance("MO"));
            Assert.DoesNotContain(Shop.Player.Inventory, i => i.ItemId == "DetailsPack");
        }

        [Fact]
        public void ARealMoneyPackGoesToTheStoreWhichAnswersUnpaidAndNothingIsGranted()
        {
            Shop.Open("Money");
            Assert.Equal("100", Shop.Text(Grid + "solletia.flex.su.bills100/rewardLabel"));

            InputScript.Click(Buy);
            Assert.False(Shop.Shown(Buy)); // waiting for the store
            Assert.True(Lobby.Lobby.RunUntil(() => Shop.Shown(Buy)));
            Assert.False(PurchaseTicketsContainer.HasTickets());
            Assert.Equal(1000, Shop.Balance("MO"));
        }

        [Fact]
        public void AStorePaymentWhoseReceiptTheBackEndRejectsGrantsNothing()
        {
            Shop.Open("Money");
            UnityPurchasing.AnswerNextPurchasePaid("{\"Payload\":\"{\\\"json\\\":\\\"order-1\\\",\\\"signature\\\":\\\"signed\\\"}\"}");

            InputScript.Click(Buy);
            Shop.Frames(60);
            Assert.Equal(1000, Shop.Balance("MO"));
            Assert.DoesNotContain(Shop.Player.Inventory, i => i.ItemId == "solletia.flex.su.bills100");
            Assert.True(PurchaseTicketsContainer.HasTickets()); // its validation is tried again

            // The player leaves and the device that keeps the unvalidated ticket is not used again.
            PurchaseTicketsContainer.OnLogOut();
            PlayerPrefs.DeleteAll();
        }
    }
}
