using System.Linq;
using Core;
using Core.GameLogic.Aspects;
using Core.GameLogic.Configures;
using Core.GameLogic.GameObjects;
using MatchServer;
using Player;
using PlayFab;
using SolleTia.BackEnd;
using UnityEngine;
using Xunit;

namespace Game.Tests.Assistants
{
    public class InGameAssistantsTests
    {
        private const string Abilities = "UIBattleManager/uiAbilityController";
        /// <summary>
        /// A suffix after an ability slot's path, so that Abilities + "/ability1" + AbilityHint is
        /// the whole line for slot one.
        /// </summary>
        private const string AbilityHint = "/abilityPrefab(Clone)/assistantLogic/reminderObject: text \"tutorial_hint_ability\"\n";
        private const string FireStick = "UIBattleManager/attackJoystick";
        private const string FireTarget = "UIBattleManager/attackJoystick/hint/stickAssistant/tutorial_hint_fire_target: text \"tutorial_hint_fire_target\"\n";
        private const string FireCloud = "UIBattleManager/attackJoystick/hint/stickAssistant/tutorial_cloud_fire: text \"tutorial_cloud_fire\"\n";

        [Fact]
        public void AnEnemyInSightShowsTheFirstAbilitysHintAndTheFireSticksWithItsCloudWhichFiringPutsAwayForGood()
        {
            Server.User bot = Enemy(0);
            // Sixty frames with the bot unseen show neither the ability hint nor the fire stick's
            // lines.
            EngineLoop.RunFrames(60);
            Assert.Equal("", Shown(Abilities) + Shown(FireStick)); // in the fog

            bot.Unit.GetComponent<FogState>().SeenBy(Team.Team0, Team.Team1); // the game's rules: the player's team sees it
            Assert.True(Lobby.Lobby.RunUntil(() => Shown(Abilities) != "", 60));
            Assert.Equal(Abilities + "/ability1" + AbilityHint, Shown(Abilities));
            // Once the enemy is seen, the fire stick shows both its target and its cloud, target
            // first.
            Assert.Equal(FireTarget + FireCloud, Shown(FireStick));

            // A drag and then a release of the fire stick fires once.
            InputScript.Touch(FireStick, "0 50");
            InputScript.Touch(FireStick, "up");
            // Firing clears both lines at once.
            Assert.Equal("", Shown(FireStick));
            Assert.True(Lobby.Lobby.RunUntil(() => Shown(FireStick) != "", 300)); // a while after firing, not firing again
            // Only the target comes back; the cloud stays away for good.
            Assert.Equal(FireTarget, Shown(FireStick));
        }

        [Fact]
        public void TheHintGoesToTheFirstReadyAbilityAndAwayOutOfRangeAndTheSameHintFor15SecondsRemindsToUseAbilitiesUntilItChanges()
        {
            Server.User bot = Enemy(0);
            bot.Unit.GetComponent<FogState>().SeenBy(Team.Team0, Team.Team1);
            Assert.True(Lobby.Lobby.RunUntil(() => Shown(Abilities) == Abilities + "/ability1" + AbilityHint, 60));
            // Waits for the reminder to use abilities while the same ability hint stays on.
            Assert.True(Lobby.Lobby.RunUntil(() => Shown("UIBattleManager/assistants") != "", 450));
            Assert.Equal("UIBattleManager/assistants/useAbilities/tutorial_hint_use_abilities: text \"tutorial_hint_use_abilities\"\n", Shown("UIBattleManager/assistants"));
            // The reminder came only after the hint had stayed the same for more than 15 seconds
            // of game time.
            Assert.True(Time.time > 15);

            var skills = Server.Users[0].Unit.GetComponent<SkillsState>();
            // Puts the first ability on cooldown for 60 seconds of match time, so the second
            // becomes the first ready ability and takes the hint.
            skills.SetState(SharedSingletons.ConfigsContainer.GetConfigNumber("Character-Armorer-Ability1"), SkillState.InCoolDown, Server.MatchTime + 60);
            Assert.True(Lobby.Lobby.RunUntil(() => Shown(Abilities) == Abilities + "/ability2" + AbilityHint, 60));
            // A change of hint clears the reminder at once.
            Assert.Equal("", Shown("UIBattleManager/assistants"));
            EngineLoop.RunFrames(90);
            Assert.Equal("", Shown("UIBattleManager/assistants")); // the same hint again, but not before two minutes

            bot.Unit.GetComponent<MovableState>().Move(Vector3.right);
            // The client's copy of the bot's unit, whose position follows the server's.
            IGameObject enemy = SharedSingletons.Game.InGameUsers.Get(bot.UniqueId).UserObject.GetUserControlledUnit();
            // The bot walks right until it is past x = 15, and is then stopped.
            Assert.True(Lobby.Lobby.RunUntil(() => enemy.Position.x > 15, 300));
            bot.Unit.GetComponent<MovableState>().Move(Vector3.zero);
            // Out of range, the ability hint goes away.
            Assert.True(Lobby.Lobby.RunUntil(() => Shown(Abilities) == "", 60));
        }

        [Fact]
        public void TheMoveSticksHintShowsWhileTheUnitStandsNotWhileItMovesAndFiveSecondsAfterItStops()
        {
            Enemy(0);
            const string Move = "UIBattleManager/movementJoystick/hint/stickAssistant";
            // While the unit stands, the move stick shows its target hint.
            Assert.Equal(Move + "/tutorial_hint_move_target: text \"tutorial_hint_move_target\"\n", Shown(Move));
            InputScript.Touch("UIBattleManager/movementJoystick", "50 0");
            IGameObject unit = SharedSingletons.Game.InGameUsers.LocalUser.UserObject.GetUserControlledUnit();
            // The stick is held until the client reports the unit moving.
            Assert.True(Lobby.Lobby.RunUntil(() => unit.GetActiveAspect<IMovableAspect>().IsMoving, 30));
            InputScript.Touch("UIBattleManager/movementJoystick", "up");
            // Right at the release the hint is still hidden.
            Assert.Equal("", Shown(Move));
            EngineLoop.RunFrames(120);
            // After 120 more frames it is still hidden; within the next 60 it returns.
            Assert.Equal("", Shown(Move));
            Assert.True(Lobby.Lobby.RunUntil(() => Shown(Move) != "", 60));
        }

        [Fact]
        public void APlayerPastLevelTwoGetsTheAbilitysHintButNoSticksHints()
        {
            // Level 3 is past level two; the bot is made visible at once.
            Enemy(3).Unit.GetComponent<FogState>().SeenBy(Team.Team0, Team.Team1);
            Assert.True(Lobby.Lobby.RunUntil(() => Shown(Abilities) == Abilities + "/ability1" + AbilityHint, 60));
            EngineLoop.RunFrames(150);
            // The raw dump is compared, not Shown, so the whole stick subtree holds only the top
            // label, with no stickAssistant target under it.
            Assert.Equal("UIBattleManager/movementJoystick/hint: text \"tutorial_hint_move_stick\"\n", InputScript.Show("UIBattleManager/movementJoystick").Replace("\r", ""));
            Assert.Equal("", Shown(FireStick));
        }

        /// <summary>
        /// A player of the level (which it reaches while it waits for its match: the lobby lets only a new player in
        /// without a gun of its own) in a match of a new world, its pop-ups closed, and an enemy bot beside its unit.
        /// </summary>
        private static Server.User Enemy(int level)
        {
            Lobby.Lobby.Open();
            InputScript.Click(Battle.Battle.MatchButton);
            if (level > 0)
            {
                // The level is raised while the match search waits, and no battle UI exists yet
                // afterwards.
                Assert.True(Lobby.Lobby.RaiseLevel(level, 30));
                Assert.Null(GameObject.Find("UIBattleManager"));
            }

            // Both the stick and the player's unit must exist before the pop-ups can be closed or
            // the bot added.
            Assert.True(Lobby.Lobby.RunUntil(() => GameObject.Find("UIBattleManager/movementJoystick") != null && SharedSingletons.Game.InGameUsers.LocalUser?.UserObject?.GetUserControlledUnit() != null));
            foreach (string popup in new[] { "tutorial_popup_deathmatch_goal", "tutorial_popup_deathmatch_controls" })
            {
                // Only the pop-ups that are present get their close button clicked.
                if (GameObject.Find("UIBattleManager/tutorialPopups/" + popup) != null)
                {
                    InputScript.Click("UIBattleManager/tutorialPopups/" + popup + "/closeButton");
                }
            }

            Server.User bot = Server.AddBot(Team.Team1);
            // The bot exists on the server at once, but its unit must reach the client before the
            // tests can read or move it.
            Assert.True(Lobby.Lobby.RunUntil(() => SharedSingletons.Game.InGameUsers.Get(bot.UniqueId)?.UserObject?.GetUserControlledUnit() != null, 30));
            return bot;
        }

        /// <summary>The assistants' hints shown under the path.</summary>
        private static string Shown(string path)
        {
            // Each kept line gets its newline back, so no hints give "", and the empty piece after
            // the last newline is dropped by the filter.
            return string.Concat(InputScript.Show(path).Replace("\r", "").Split('\n').Where(line => line.Contains(": text \"tutorial_hint_") || line.Contains(": text \"tutorial_cloud_"))
                .Select(line => line + "\n"));
        }
    }
}
