/*
 * Sends fire and skill states from the match server and checks how the client's unit takes them.
 * The fire test checks that ammo stays within 0 and the clip, and that a phase for a gun index the
 * unit lacks changes nothing. It also sets the target by net id and clears it with 0. The skill
 * test follows a cooldown on the ability button to ready, then sends a state for a skill outside
 * the armorer's loadout.
 */
using System.Linq;
using Core;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.FireAspects;
using Core.GameLogic.Configures;
using Core.GameLogic.Configures.Skills;
using Core.GameLogic.GameObjects;
using MatchServer;
using Player;
using Xunit;

namespace Game.Tests.Rules
{
    public class GunsAndSkillsRulesTests
    {
        [Fact]
        public void TheServersAmmoIsKeptWithinTheClipAPhaseOfAGunTheUnitLacksIsIgnoredAndTheTargetIsSetAndCleared()
        {
            Battle.Battle.Join();
            IGameObject unit = SharedSingletons.Game.InGameUsers.LocalUser.UserObject.GetUserControlledUnit();
            var fire = unit.GetActiveAspect<IFireControlAspect>();
            var server = Server.Users.Single().Unit.GetComponent<FireState>();

            server.Ammo(0, 25);
            Assert.True(Lobby.Lobby.RunUntil(() => fire.ActiveGun.AmmoCount == 10, 10)); // a clip of 10
            // 25 is above the clip and -3 below zero: the client keeps 10 and then 0.
            server.Ammo(0, -3);
            Assert.True(Lobby.Lobby.RunUntil(() => fire.ActiveGun.AmmoCount == 0, 10));
            server.Phase(4, FirePhase.FinishReloading); // the unit has one gun
            server.Target(unit.Cast<INetworkGameObject>().NetId);
            Assert.True(Lobby.Lobby.RunUntil(() => fire.CurrentActiveTarget != null, 10));
            // Ammo still at 0 shows the FinishReloading phase for gun index 4 left gun 0
            // untouched.
            Assert.Equal(0, fire.ActiveGun.AmmoCount);

            // A net id of 0 stands for no target.
            server.Target(0);
            Assert.True(Lobby.Lobby.RunUntil(() => fire.CurrentActiveTarget == null, 10));
        }

        [Fact]
        public void ASkillsCooldownCountsDownToReadyAndAStateForASkillNotYetSentMakesIt()
        {
            Battle.Battle.Join();
            IGameObject unit = SharedSingletons.Game.InGameUsers.LocalUser.UserObject.GetUserControlledUnit();
            var server = Server.Users.Single().Unit.GetComponent<SkillsState>();
            short skill = SharedSingletons.ConfigsContainer.GetConfigNumber("Character-Armorer-Ability2");
            const string Ability = "UIBattleManager/uiAbilityController/ability2";

            // With the end 2 s past the server's match time, the counter is expected to read 1 and
            // then vanish within 90 frames.
            server.SetState(skill, SkillState.InCoolDown, Server.MatchTime + 2);
            Assert.True(Lobby.Lobby.RunUntil(() => InputScript.Show(Ability).Contains("CooldownCounter: text \"1\""), 10));
            Assert.True(Lobby.Lobby.RunUntil(() => !InputScript.Show(Ability).Contains("CooldownCounter"), 90)); // the time is up
            server.SetState(skill, SkillState.Ready, 0);
            Assert.True(Lobby.Lobby.RunUntil(() => unit.GetSkill(SharedSingletons.ConfigsContainer.GetConfig<SkillConfig>(skill)).IsReady, 10));

            short other = SharedSingletons.ConfigsContainer.GetConfigNumber("Character-Scout-Ability1"); // not the armorer's
            server.SetState(other, SkillState.NotReady, 0);
            // GetSkill returns null until the state creates the skill; ?. keeps the wait false
            // rather than throwing.
            Assert.True(Lobby.Lobby.RunUntil(() => unit.GetActiveAspect<ICastSkillsAspect>().GetSkill("Character-Scout-Ability1")?.State == SkillState.NotReady, 10));
        }
    }
}
