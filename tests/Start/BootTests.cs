/*
 * Boots the scenes for 120 frames and checks that every client and shared singleton the menu needs
 * exists. It also checks that the menu scene is active, that loading has finished and that the
 * game state is InMenu.
 */
using Core;
using Core.ScenesManagment;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests.Start
{
    public class BootTests
    {
        [Fact]
        public void BootReachesTheMainMenuWithTheClientsServices()
        {
            BootScenes.Load();
            EngineLoop.RunFrames(120);

            Assert.NotNull(Client.ClientController);
            Assert.NotNull(Client.StatusManager);
            Assert.NotNull(Client.PlayerPrefsHandler);
            Assert.NotNull(Client.MatchingPunishManager);
            Assert.NotNull(Client.MatchGroupController);
            Assert.NotNull(SharedSingletons.CoroutinesController);
            Assert.NotNull(SharedSingletons.ConfigsContainer);
            Assert.NotNull(SharedSingletons.Game);
            Assert.NotNull(SharedSingletons.NetworkController.MatchmakingController);
            Assert.NotNull(SharedSingletons.NetworkController.ServerController);
            // The active scene and the scene manager's current set must agree on the main menu.
            Assert.Equal(BootScenes.Menu, SceneManager.GetActiveScene().name);
            Assert.True(Client.ScenesManager.IsCurrentScenesSet(SceneType.MainMenu));
            Assert.False(Client.ScenesManager.LoadingInProgress);
            Assert.Equal(GameState.State.InMenu, GameState.ActiveState);
        }
    }
}
