/*
 * Tests hero characteristic upgrades, both through the upgrade window and through
 * UpgradesRequestHelper directly. Characteristic reads one named characteristic of the Armorer
 * from the upgrade controller. The local Shown returns a label's text under the window and takes
 * the place of the imported Shown. Click and Open wrap the lobby's click and wait helpers. The
 * first test starts an upgrade paid in chips, then waits out its timer or pays to finish it, and
 * checks that the level line fills in thirds. The helper test checks the error for missing chips,
 * a refused chip purchase at zero MO and the rule of one running upgrade at a time.
 */
using System.Linq;
using Player;
using PlayFab;
using SolleTia.BackEnd;
using SolleTia.CharacterUpgrades;
using SolleTia.CharacterUpgrades.UI;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using LobbyStart = Game.Tests.Lobby.Lobby;
using static Game.Tests.Lobby.Lobby;

namespace Game.Tests.Inventory
{
    public class UpgradesTests
    {
        private const string Hero = "Character-Armorer";
        private const string Window = "Canvas/CharacterUpgradeBlock/";

        private static CharacteristicsValue Characteristic(string name)
        {
            // Reads the characteristic afresh on each call, so the waits that poll it see upgrades
            // start and finish.
            return PlayFabUpgradeCharacteristicsCtrl.Instance.GetCharacterUpgradeCharacteristics(Hero).characteristics[name];
        }

        private static string Shown(string path)
        {
            // Returns the label's text; when no object exists at the path, the chained call throws
            // rather than giving null.
            return GameObject.Find(Window + path).GetComponent<Text>().text;
        }

        /// <summary>Clicks and runs frames until the condition holds.</summary>
        private static void Click(string path, System.Func<bool> until, int frames = 600)
        {
            Assert.True(LobbyStart.ClickUntil(Window + path, until, frames));
        }

        /// <summary>Opens the lobby, whose login windows come and go, as the start's input waits for them.</summary>
        private static void Open()
        {
            LobbyStart.Open();
            LobbyStart.RunUntil(() => false, 300);
        }

        [Fact]
        public void AnUpgradeStartsForItsChipsEndsWhenItsTimeIsUpOrAtOnceForMoneyAndTheLineShowsTheLevel()
        {
            Open();
            InputScript.Click("Canvas/MatchGamePanel/ShowUpgradesPanel");
            InputScript.Click(Window + "Life/IncreaseCharacteristics");
            // With no chips, increasing opens the chip purchase window instead of starting an
            // upgrade.
            Assert.NotNull(GameObject.Find(Window + "buyChipsWindow"));
            // Buying the extra chips costs 10 MO and starts the upgrade straight away.
            Click("buyChipsWindow/BuyAdditionalChips", () => Characteristic("Life").IsUnderUpgradeButNotUpgradedYet);
            Assert.Equal(1000 - 10, Me.Currency["MO"]);
            // The level moves from -1 to 0 when the timer ends; 100000 steps are allowed.
            Assert.True(LobbyStart.RunUntil(() => Characteristic("Life").GetCurrentLevel() == 0, 100000));
            // One level of three fills the line to a third, and two levels fill it to two thirds
            // at the end.
            Assert.True(LobbyStart.RunUntil(() => GameObject.Find(Window + "Life/line/currentLine").GetComponent<Image>().fillAmount == 1f / 3));
            // The line shows the upgraded value and the next level's chip cost.
            Assert.Equal("110", Shown("Life/line/currentValueText"));
            Assert.Equal("2", Shown("Life/increase/upgradeChipsCostText"));

            InputScript.Click(Window + "Life/IncreaseCharacteristics");
            // The five-chip pack costs 50 MO and raises the free chip count to 5.
            Click("buyChipsWindow/pack5", () => Shown("freeCharacterChipsCountText") == "5");
            Click("Life/IncreaseCharacteristics", () => Characteristic("Life").IsUnderUpgradeButNotUpgradedYet);
            // A click on an upgrade already under way opens the speed-up window, priced at 2 MO.
            InputScript.Click(Window + "Life/IncreaseCharacteristics");
            Assert.Equal("2", Shown("speedUpHeroUpgradeWindow/upgradeNowCostText"));
            Click("speedUpHeroUpgradeWindow/SpeedUpCharacteristics", () => Characteristic("Life").GetCurrentLevel() == 1);
            // MO is 1000 less 10 for the first chips, 50 for the pack and 2 for the speed-up.
            Assert.Equal(1000 - 10 - 50 - 2, Me.Currency["MO"]);
            Assert.Equal("3", Shown("insertedCharacterChipsCountText"));
            Assert.True(LobbyStart.RunUntil(() => GameObject.Find(Window + "Life/line/currentLine").GetComponent<Image>().fillAmount == 2f / 3));
        }

        /// <summary>The lines show the hero's values at its level: the life as a number, the others in percent.</summary>
        [Fact]
        public void TheLinesShowTheHerosValues()
        {
            Open();
            InputScript.Click("Canvas/MatchGamePanel/ShowUpgradesPanel");
            // The expected strings pair with the names below in the same order.
            Assert.Equal(new[] { "100%", "300%", "100", "100%", "100%" },
                new[] { "Damage", "Speed", "Life", "Ultimate", "Rage" }.Select(name => Shown(name + "/line/currentValueText")));
        }

        /// <summary>Runs one request of the helper to its end.</summary>
        private static void Run(System.Action<System.Action> request)
        {
            // The request is handed a callback that sets done, and the test fails if that callback
            // never fires within the wait.
            bool done = false;
            request(() => done = true);
            Assert.True(LobbyStart.RunUntil(() => done));
        }

        [Fact]
        public void AnUpgradeNeedsItsChipsOneRunsAtATimeAndTooLittleMoneyShowsTheBillsWindow()
        {
            Open();
            var helper = new UpgradesRequestHelper();
            // The helper reports errors by activating this object, so it starts inactive and each
            // check sees only new errors.
            var error = new GameObject("error");
            error.SetActive(false);
            helper.Initialize(error, new GameObject("text", typeof(Text)).GetComponent<Text>());

            // With no chips yet, the error shows and Life stays at level -1.
            Run(done => helper.BeginLearnCharacteristics("Life", Hero, done));
            Assert.True(error.activeSelf);
            Assert.Equal(-1, Characteristic("Life").GetCurrentLevel());

            // Too little money: the window checks the balance it knows before it asks the server.
            Me.Currency["MO"] = 0;
            Run(done => PlayFabUserInfoCtrl.UpdateUserInfo(result => done()));
            InputScript.Click("Canvas/MatchGamePanel/ShowUpgradesPanel");
            InputScript.Click(Window + "Life/IncreaseCharacteristics");
            // pack5 at 0 MO opens the bills window.
            InputScript.Click(Window + "buyChipsWindow/pack5");
            Assert.NotNull(GameObject.Find(Window + "buyBillsWindow"));
            // A chip purchase through the helper at 0 MO adds no chips.
            Run(done => helper.BuyChips("Chip-" + Hero, 1, false, done));
            Assert.DoesNotContain(Me.Inventory, i => i.ItemId == "Chip-" + Hero);

            // The error is reset and MO restored locally before the helper buys 3 chips.
            error.SetActive(false);
            Me.Currency["MO"] = 1000;
            Run(done => helper.BuyChips("Chip-" + Hero, 3, false, done));
            Run(done => helper.BeginLearnCharacteristics("Life", Hero, done));
            Assert.False(error.activeSelf);
            Run(done => helper.BeginLearnCharacteristics("Life", Hero, done));
            Assert.True(error.activeSelf); // one upgrade at a time
            // Another characteristic clicked while Life is upgrading opens the conflict window.
            InputScript.Click(Window + "Speed/IncreaseCharacteristics");
            Assert.NotNull(GameObject.Find(Window + "upgradeConflictWindow"));
            Assert.Equal(3, Me.Inventory.Single(i => i.ItemId == "Chip-" + Hero).RemainingUses);
        }
    }
}
