/*
 * Kills the player in a match with two owned heroes and checks the respawn timer, the hero switch
 * during the wait, and the respawn as the chosen hero. JoinWithTwoHeroes grants the second hero on
 * the back end before the match, so both heroes are offered as switch buttons.
 */
using System.Linq;
using Assets.Scripts.UI.UGUI.HUD;
using Core;
using Core.GameLogic.Aspects;
using Core.GameLogic.GameObjects;
using MatchServer;
using Player;
using PlayFab;
using UnityEngine;
using Xunit;

namespace Game.Tests.Battle
{
    public class RespawnTests
    {
        /// <summary>
        /// Scene path of the hero switch element, which shows the respawn countdown.
        /// </summary>
        public const string Switch = "UIBattleManager/switchCharacter";

        /// <summary>Joins a match with a second hero, the scout, in the player's inventory.</summary>
        public static IUnitRespawnControlAspect JoinWithTwoHeroes()
        {
            Lobby.Lobby.Open();
            // The grant must come before the match button is clicked, so the server sees the scout
            // among the player's heroes.
            PlayFabBackEnd.Grant(PlayFabBackEnd.LoggedIn, "5", PlayFabBackEnd.FindCatalogItem("5", "Character-Scout"));
            InputScript.Click(Battle.MatchButton);
            Lobby.Lobby.RunUntil(() => SharedSingletons.Game.InGameUsers.LocalUser?.UserObject?.GetUserControlledUnit() != null);
            // The respawn aspect sits on the user object, not on the unit.
            return SharedSingletons.Game.InGameUsers.LocalUser.UserObject.GetActiveAspect<IUnitRespawnControlAspect>();
        }

        [Fact]
        public void ADeadPlayerSeesTheRespawnTimerSwitchesItsHeroAndComesBackAsItWhenTheTimeIsUp()
        {
            var respawn = JoinWithTwoHeroes();

            // The respawn timer texts read 5, the value passed here.
            Server.Kill(Server.Users.Single(), 5); // the game's rules kill the unit
            // Two buttons, one for each owned hero.
            Assert.True(Lobby.Lobby.RunUntil(() => respawn.IsRespawning && Object.FindObjectsOfType<SelectedCharacterElementButton>().Length == 2, 10));
            Assert.Contains("respawnTime/respawnTimeText: text \"5\"", InputScript.Show("UIBattleManager"));
            Assert.Contains("selectCharacterButtonText: text \"00 : 05\"", InputScript.Show(Switch));
            // Selects through the button itself instead of going through input.
            Object.FindObjectsOfType<SelectedCharacterElementButton>().Single(b => b.CharacterConfig.PlayFabId == "Character-Scout").SelectCharacter();
            Assert.True(Lobby.Lobby.RunUntil(() => respawn.SelectedCharacter.PlayFabId == "Character-Scout", 10)); // the server's answer

            // The respawn gets a limit of 200, longer than the timer.
            Assert.True(Lobby.Lobby.RunUntil(() => !respawn.IsRespawning, 200));
            Assert.Equal("Character-Scout", SharedSingletons.Game.InGameUsers.LocalUser.UserObject.GetUserControlledUnit().GameObjectConfig.PlayFabId);
        }
    }
}
