/*
 * Covers joining a battle, the cases that stop or change a join, and how the client reacts to a
 * lost connection during and after a match. Battle.Join and Lobby.Open set up each test. The
 * disconnects come from the server side through NetworkServer.connections, and the client's retry,
 * or its absence, is then observed over a bounded run.
 */
using System.Linq;
using Core;
using Core.GameLogic;
using Core.GameLogic.Aspects.Util;
using Core.Matchmake;
using Core.Network.UnityNetworkMessages;
using Game.Tests.Lobby;
using MatchServer;
using Player;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests.Battle
{
    public class JoinTests
    {
        [Fact]
        public void TheMatchButtonFindsTheServersLobbyLoadsTheBattleAndALostConnectionIsRetried()
        {
            Battle.Join();

            // The server holds exactly one user, and it is the logged-in player.
            Assert.Equal(PlayFabCtrl.PlayFabId, Server.Users.Single().PlayFabId);
            Assert.Equal(Server.LobbyId, SharedSingletons.NetworkController.ServerController.LobbyId);
            Assert.Equal(BootScenes.Battle, SceneManager.GetActiveScene().name);
            Assert.Equal(ServerStatusOnClient.InGame, SharedSingletons.NetworkController.ServerController.CurrentServer?.ServerData?.ServerStatus);
            Assert.Equal(GameState.State.InGame, GameState.ActiveState);
            // Time sync can finish after the scene is in game, so this waits up to 60.
            Assert.True(Lobby.Lobby.RunUntil(() => SynhStatic.TimeSynhronisedComplete, 60));
            var userObject = SharedSingletons.Game.InGameUsers.LocalUser.UserObject;
            Assert.True(userObject.BelongsToUser);

            // Drops the only server-side connection to force a reconnect.
            NetworkServer.connections.Single().Disconnect();
            Assert.True(Lobby.Lobby.RunUntil(() => !SharedSingletons.NetworkController.ConnectionController.IsConnected, 5));
            // The reconnect gets a limit of 300, longer than the other waits.
            Assert.True(Lobby.Lobby.RunUntil(() => ClientScene.ready && userObject.BelongsToUser, 300));
            // The same user object is kept, not rebuilt, after the reconnect.
            Assert.Same(userObject, SharedSingletons.Game.InGameUsers.LocalUser.UserObject);
            // The reconnect does not add a second user on the server.
            Assert.Single(Server.Users);
        }

        [Fact]
        public void AboveLevelZeroAHeroWithoutItsEquipmentIsWarnedAboutAndEquippedByItselfBeforeTheSearch()
        {
            Lobby.Lobby.Open();
            // Level 3 is above zero, which brings in the equipment check.
            Assert.True(Lobby.Lobby.RaiseLevel(3));

            InputScript.Click(Battle.MatchButton);
            // The warning is shown instead of starting matchmaking.
            Assert.False(SharedSingletons.NetworkController.MatchmakingController.IsActive);
            Assert.Contains("check_player_inventory_equipment_warning", InputScript.Show("Canvas/Notifications"));

            // Auto-filling the equipment lets the match proceed without another click on the match
            // button.
            InputScript.Click("Canvas/Notifications/EquipmentWarningWindow(Clone)/AutoFillEquipment");
            Assert.True(Lobby.Lobby.RunUntil(() => ClientScene.ready));
        }

        [Fact]
        public void AHeroNeitherOwnedNorInTheRotationIsNotPlayedButTheFirstOwnedOne()
        {
            Lobby.Lobby.Open();
            UI.UGUI.EquipmentSlotsController.instance.AddToSlots("Gun-Shotgun"); // a full loadout: the lobby lets the hero change
            InputScript.Click("Character-Cat(Clone)");
            InputScript.Click(Battle.MatchButton);
            // The result is not asserted; the checks below fail if the join never completed.
            Lobby.Lobby.RunUntil(() => ClientScene.ready && SharedSingletons.Game.InGameUsers.LocalUser?.UserObject != null);

            // The lobby keeps Cat as the stored selection, while the server plays the first owned
            // hero instead.
            Assert.Equal("Character-Cat", Lobby.Lobby.Me.Data["SelectedCharacter"]);
            Assert.Equal("Character-Armorer", Server.Users.Single().Character.PlayFabId);
            Assert.DoesNotContain(Server.Users.Single().Characters.Keys, hero => hero.PlayFabId == "Character-Cat");
        }

        [Fact]
        public void OnlyACustomGameIsPausedAndAConnectionLostAfterTheMatchIsNotRetried()
        {
            Lobby.Lobby.Open();
            SharedSingletons.Game.PauseController.RequestPause(true); // no match, no custom game: nothing is sent
            // A custom game, as the tutorial starts one.
            SharedSingletons.NetworkController.MatchmakingController.ExpectedMatchData.IsCustomGame = true;
            // Passes false to StartMatchmaking; the custom-game flag set above is what makes
            // pausing allowed.
            Client.ClientController.StartMatchmaking(false);
            Lobby.Lobby.RunUntil(() => ClientScene.ready && SharedSingletons.Game.InGameUsers.LocalUser?.UserObject != null);

            SharedSingletons.Game.PauseController.RequestPauseSmart(true);
            Assert.True(Lobby.Lobby.RunUntil(() => SharedSingletons.Game.ModeData.TimeController.Paused, 60));
            Assert.True(Server.Paused);
            // A pause also stops Unity's time scale on the client.
            Assert.Equal(0f, Time.timeScale);
            SharedSingletons.Game.PauseController.RequestPauseSmart(false);
            Assert.True(Lobby.Lobby.RunUntil(() => !SharedSingletons.Game.ModeData.TimeController.Paused, 60));

            // Saved so it can be compared with the server's lobby after the match.
            string lobbyId = Server.LobbyId;
            Server.Finish();
            Assert.True(Lobby.Lobby.RunUntil(() => GameState.IsFinishBoardState(), 10));
            // Drops the connection only after the finish board is up, so the client is past the
            // match.
            NetworkServer.connections.Single().Disconnect();
            Assert.True(Lobby.Lobby.RunUntil(() => SharedSingletons.NetworkController.ServerController.CurrentServer == null, 10));
            // The condition is never true, so this runs the full 200 and gives a retry time to
            // happen.
            Lobby.Lobby.RunUntil(() => false, 200);
            Assert.False(SharedSingletons.NetworkController.ConnectionController.IsConnected);
            Assert.NotEqual(lobbyId, Server.LobbyId); // the server opened a new match
            Assert.True(GameState.IsFinishBoardState());
        }
    }
}
