/*
 * Drives the lobby's hero panel through clicks and checks the result both in the player's data
 * (Me) and on screen. Each test starts from Lobby.Open and waits with RunUntil, and asserts its
 * result, so a wait that never reaches the wanted state fails the test. The first test buys a hero
 * that the balance covers, and the second tries one it does not. The third logs in again at level
 * 7 to fill the free hero slots and see the week's free heroes.
 */
using System.Linq;
using PlayFab;
using SolleTia.BackEnd;
using UI.UGUI;
using Xunit;
using static Game.Tests.Lobby.Lobby;

namespace Game.Tests.Account
{
    public class HeroesTests
    {
        private const string Heroes = "Canvas/MatchGamePanel/CharactersPanel";

        [Fact]
        public void ABoughtHeroIsPaidForAddedAndSelectedAsTheLobbysHero()
        {
            Lobby.Lobby.Open();
            Screen.Click("Character-Skunk(Clone)");
            Screen.Click(Heroes + "/OnClickBuyCharacterButton");
            // Waits for both the hero in the inventory and the panel unlocked again, so the
            // asserts below run only after the purchase has finished.
            Assert.True(Lobby.Lobby.RunUntil(() => PlayFabCharacterCtrl.IsAvailableCharacter("Character-Skunk") && !CharactersPanel.CannotChangeCharacters));

            // The next test finds 1000 MO untouched after Open, so a balance of 500 here means the
            // hero cost 500.
            Assert.Equal(500, Me.Currency["MO"]);
            Assert.Contains(Me.Inventory, i => i.ItemId == "Character-Skunk");
            Assert.Equal("500", Text("Canvas/CurrencyDisplay/MO"));

            // The lobby's hero changes while the loadout is complete: a gun in the common slot.
            EquipmentSlotsController.instance.AddToSlots("Gun-Shotgun");
            Screen.Click("Character-Armorer(Clone)");
            Assert.Equal("Character-Armorer", EquipmentManager.SelectedCharacterId);
            Screen.Click("Character-Skunk(Clone)");
            Assert.Equal("Character-Skunk", EquipmentManager.SelectedCharacterId);
        }

        [Fact]
        public void AHeroDearerThanTheBalanceOpensTheShopsMoneyTabAndNothingChanges()
        {
            Lobby.Lobby.Open();
            Screen.Click("Character-Cat(Clone)");
            Screen.Click(Heroes + "/OnClickBuyCharacterButton");
            Assert.True(Lobby.Lobby.RunUntil(() => WindowManager.GetLastPanelType() == PanelType.ShopPanel));
            // Extra frames give a late purchase or a lingering lock the time to show before the
            // checks below.
            UnityEngine.EngineLoop.RunFrames(5);

            Assert.Equal(1000, Me.Currency["MO"]);
            Assert.DoesNotContain(Me.Inventory, i => i.ItemId == "Character-Cat");
            Assert.False(CharactersPanel.CannotChangeCharacters);
        }

        [Fact]
        public void FromLevelSevenTheWeeksFreeHeroesAreTheOnesNotOwnedAndShowTheirTime()
        {
            Lobby.Lobby.Open();
            // The level is set before the logout, so the next login reads it.
            Me.ReadOnlyData["level"] = "7";
            Screen.LogOut();
            Screen.Click("Canvas/UserPanel/OnExistDeviceIdLogin");
            // Level 7 has the two free hero slots of CharsUnlockLevels to fill first.
            Assert.True(Lobby.Lobby.RunUntil(() => Screen.InLobby() || UnityEngine.GameObject.Find("Canvas/CharacterSelectionPanel/OnPickCharacter") != null));
            while (!Screen.InLobby())
            {
                Screen.Click("Canvas/CharacterSelectionPanel/OnPickCharacter");
                Assert.True(Lobby.Lobby.RunUntil(() => Screen.InLobby() || UnityEngine.GameObject.Find("Canvas/CharacterSelectionPanel/activePart") != null));
            }

            // The rotation was asked for at the login, before the slots were filled.
            Assert.Equal(new[] { "Character-Scout", "Character-Tank", "Character-Skunk", "Character-Cat" }, PlayFabHeroRotationCtrl.Instance.RotationCharacters);
            // Armorer plus the two heroes picked for the free slots, in this order.
            Assert.Equal(new[] { "Character-Armorer", "Character-Scout", "Character-Tank" }, Me.Inventory.Where(i => i.ItemClass == "character").Select(i => i.ItemId));

            Screen.Click("Character-Cat(Clone)");
            UnityEngine.EngineLoop.RunFrame();
            Assert.StartsWith("6", Text(Heroes + "/freeCharacterObject/timerText"));
        }
    }
}
