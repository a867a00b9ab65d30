using System.Linq;
using PlayFab;
using SolleTia.BackEnd;
using SolleTia.CharacterUpgrades;
using SolleTia.CharacterUpgrades.UI;
using UnityEngine;
using Xunit;
using LobbyStart = Game.Tests.Lobby.Lobby;

namespace Game.Tests.Inventory
{
    public class UpgradesTests
    {
        private const string Hero = "Character-Armorer";

        private static PlayFabBackEnd.Player Me => PlayFabBackEnd.FindPlayer(PlayFabCtrl.PlayFabId);

        private static CharacteristicsValue Characteristic(string name)
        {
            return PlayFabUpgradeCharacteristicsCtrl.Instance.GetCharacterUpgradeCharacteristics(Hero).characteristics[name];
        }

        /// <summary>Runs one request of the helper to its end.</summary>
        private static void Run(System.Action<System.Action> request)
        {
            bool done = false;
            request(() => done = true);
            Assert.True(LobbyStart.RunUntil(() => done));
        }

        [Fact]
        public void BoughtChipsStartAnUpgradeThatEndsWhenItsTimeIsUpOrAtOnceForMoney()
        {
            LobbyStart.Open();
            var helper = new UpgradesRequestHelper();
            helper.Initialize(new GameObject("error"), new GameObject("text", typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>());

            Run(done => helper.BuyChips("Chip-" + Hero, 3, false, done));
            Assert.Equal(1000 - 30, Me.Currency["MO"]);
            Assert.Equal(3, PlayFabUpgradeCharacteristicsCtrl.Instance.GetCharacterUpgradeCharacteristics(Hero).GetFreeChipsCount());

            Run(done => helper.BeginLearnCharacteristics("Life", Hero, done));
            Assert.True(Characteristic("Life").IsUnderUpgradeButNotUpgradedYet);
            Assert.True(LobbyStart.RunUntil(() => Characteristic("Life").GetCurrentLevel() == 0, 100000));

            Run(done => helper.ImmediatelyUpgradeCharacteristics("Damage", Hero, done));
            Assert.Equal(0, Characteristic("Damage").GetCurrentLevel());
            Assert.False(Characteristic("Damage").IsUnderUpgrade);
            Assert.Equal(1000 - 30 - 5, Me.Currency["MO"]);
            Assert.Equal(1, PlayFabUpgradeCharacteristicsCtrl.Instance.GetCharacterUpgradeCharacteristics(Hero).GetFreeChipsCount());
        }

        [Fact]
        public void AnUpgradeNeedsItsChipsAndARunningOneEndsAtOnceForTheSkipPrice()
        {
            LobbyStart.Open();
            var helper = new UpgradesRequestHelper();
            var error = new GameObject("error");
            error.SetActive(false);
            helper.Initialize(error, new GameObject("text", typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>());

            Run(done => helper.BeginLearnCharacteristics("Life", Hero, done));
            Assert.True(error.activeSelf);
            Assert.Equal(-1, Characteristic("Life").GetCurrentLevel());

            error.SetActive(false);
            Run(done => helper.BuyChips("Chip-" + Hero, 3, false, done));
            Run(done => helper.BeginLearnCharacteristics("Life", Hero, done));
            Run(done => helper.BeginLearnCharacteristics("Life", Hero, done));
            Assert.True(error.activeSelf); // one upgrade at a time
            Run(done => helper.BeginLearnCharacteristics("Speed", Hero, done));
            Run(done => helper.FinishCharacteristicsLearningByMoney("Speed", Hero, done));
            Assert.Equal(0, Characteristic("Speed").GetCurrentLevel());
            Assert.Equal(1000 - 30 - 1, Me.Currency["MO"]);

            error.SetActive(false);
            Me.Currency["MO"] = 0;
            Run(done => helper.BuyChips("Chip-" + Hero, 1, false, done));
            Assert.True(error.activeSelf);
            Assert.Equal(3, Me.Inventory.Single(i => i.ItemId == "Chip-" + Hero).RemainingUses);
        }
    }
}
