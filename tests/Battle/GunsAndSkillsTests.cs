/*
 * Runs a joined battle through its weapon and ability controls, checking that each touch reaches
 * the server and each server state change reaches the HUD. Neither test lets the server apply game
 * rules by itself: the test pushes fire phases, skill states and health onto the server user's
 * unit components and then waits for the client to show them. Every wait goes through
 * Lobby.RunUntil with a limit, and its result is asserted so that a missed update fails the test
 * instead of hanging it.
 */
using System.Linq;
using Core;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.FireAspects;
using Core.GameLogic.Configures;
using Core.GameLogic.GameObjects;
using MatchServer;
using Player;
using Xunit;

namespace Game.Tests.Battle
{
    public class GunsAndSkillsTests
    {
        /// <summary>
        /// Scene path of the status bar; InputScript.Show dumps its hierarchy as text, and the
        /// checks below match substrings of that dump.
        /// </summary>
        private const string Energy = "UIBattleManager/statusBarManager";
        private const string Ability = "UIBattleManager/uiAbilityController/ability1";

        [Fact]
        public void TheFireButtonFiresTheSwordWhoseStrikesAndReloadShowAndASkillsCastGoesIntoItsCooldown()
        {
            Battle.Join();
            IGameObject unit = SharedSingletons.Game.InGameUsers.LocalUser.UserObject.GetUserControlledUnit();
            var fire = unit.GetActiveAspect<IFireControlAspect>();
            Server.User user = Server.Users.Single();
            // Checks for the sword first, because the fill value expected after three strikes
            // belongs to that gun.
            Assert.Equal("Gun-Sword", fire.ActiveGun.GunConfig.PlayFabId);

            // Touches the attack joystick with an offset of 50 straight up.
            InputScript.Touch("UIBattleManager/attackJoystick", "0 50");
            Assert.True(Lobby.Lobby.RunUntil(() => fire.IsFiring, 10)); // the server's answer
            for (int i = 0; i < 3; i++)
            {
                // Phase index 0 is used for every phase pushed in this test, so each one targets
                // the same fire state.
                user.Unit.GetComponent<FireState>().Phase(0, FirePhase.Shoot); // the game's rules: three strikes
            }

            // After three strikes, the reload bar's sprite is expected at fill 0.7.
            Assert.True(Lobby.Lobby.RunUntil(() => InputScript.Show(Energy).Contains("reloadingBar/Root/CountSprite: fill 0.7"), 10));
            user.Unit.GetComponent<FireState>().Phase(0, FirePhase.StartReloading);
            // Waits until the client reports reloading before it pushes the finish, so the start
            // is not skipped over.
            Assert.True(Lobby.Lobby.RunUntil(() => fire.ActiveGun.IsReloading, 10));
            user.Unit.GetComponent<FireState>().Phase(0, FirePhase.FinishReloading);
            // When the bar is full, its CountSprite line drops out of the dump entirely.
            Assert.True(Lobby.Lobby.RunUntil(() => !InputScript.Show(Energy).Contains("reloadingBar/Root/CountSprite"), 10)); // full again

            InputScript.Touch(Ability, "0 0");
            // Compares the hash of the last command the server received, not its text.
            Assert.True(Lobby.Lobby.RunUntil(() => Server.Commands.Last().Hash == 233587288, 10)); // CmdCastSkill
            short skill = SharedSingletons.ConfigsContainer.GetConfigNumber("Character-Armorer-Ability1");
            // The cooldown ends 10 past the current match time; by the time the button refreshes,
            // its counter is expected to read 9.
            user.Unit.GetComponent<SkillsState>().SetState(skill, SkillState.InCoolDown, Server.MatchTime + 10);
            Assert.True(Lobby.Lobby.RunUntil(() => InputScript.Show(Ability).Contains("CooldownCounter: text \"9\""), 10));
        }

        [Fact]
        public void TheLoadoutsFourAbilitiesItsMedkitHintedAtLowHealthAndTheHerosUltimateHaveTheirButtonsWhoseTouchesCastThemOnTheServer()
        {
            const string Abilities = "UIBattleManager/uiAbilityController";
            Battle.JoinWithLoadout();
            // Waits for the medkit's count of 1 because the loadout's buttons fill in after the
            // join.
            Assert.True(Lobby.Lobby.RunUntil(() => InputScript.Show(Abilities).Contains("consumable1/consumableItemPrefab(Clone)/countText: text \"1\""), 10)); // the medkit the player owns
            Assert.Contains("ability4/abilityPrefab(Clone)/", InputScript.Show(Abilities));
            Assert.Contains("ultimateAbility/ultimatePrefab(Clone)/ultimateProgressCounter", InputScript.Show(Abilities));

            // The hint is given a limit of 90, longer than the other waits.
            Server.Users.Single().Unit.GetComponent<HealthState>().SetCurrentHealth(50); // the game's rules: a hit
            Assert.True(Lobby.Lobby.RunUntil(() => InputScript.Show(Abilities).Contains("consumable1/consumableItemPrefab(Clone)/Consum-Medkit/tutorial_hint_heal"), 90));
            InputScript.Touch(Abilities + "/consumable1", "0 0");
            // LastOrDefault keeps the check from throwing while the server has no commands yet.
            Assert.True(Lobby.Lobby.RunUntil(() => Server.Commands.LastOrDefault().Told == "CmdCastSkill Consum-Medkit", 10));
            InputScript.Touch(Abilities + "/ultimateAbility", "0 0");
            Assert.True(Lobby.Lobby.RunUntil(() => Server.Commands.LastOrDefault().Told == "CmdCastSkill Character-Armorer-Ultimate", 10));
        }
    }
}
