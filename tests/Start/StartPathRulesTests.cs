/*
 * Checks two rules of the start path after a 120-frame boot. A battle scene set replaces the menu
 * but keeps the init scene, and a second load is refused while one is running. The matchmaking
 * controller raises OnChangeActive once on start and once on stop.
 */
using System.Collections.Generic;
using Core;
using Core.Matchmake;
using Core.Matchmaking;
using Core.ScenesManagment;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests.Start
{
    public class StartPathRulesTests
    {
        private static void Boot()
        {
            BootScenes.Load();
            EngineLoop.RunFrames(120);
        }

        [Fact]
        public void ABattleSetReplacesTheMenuButKeepsTheManagersScene()
        {
            Boot();
            var completed = new List<SceneType>();
            // Records each completed set, so any extra or repeated load would show up in the list.
            Client.ScenesManager.OnCompleteLoading += set => completed.Add(set.SceneType);

            Assert.True(Client.ScenesManager.LoadScene(MatchType.Captured));
            // LoadScene returns false while another load is running, and that refused load must
            // not complete.
            Assert.False(Client.ScenesManager.LoadScene(SceneType.MainMenu)); // refused while loading
            EngineLoop.RunFrames(10);

            Assert.Equal(new[] { SceneType.Battle }, completed);
            Assert.True(Client.ScenesManager.IsCurrentScenesSet(MatchType.Captured));
            Assert.Equal(BootScenes.Battle, SceneManager.GetActiveScene().name);
            // The menu is unloaded, but the init scene stays loaded, so ClientController still
            // exists.
            Assert.False(SceneManager.GetSceneByName(BootScenes.Menu).isLoaded);
            Assert.True(SceneManager.GetSceneByName(BootScenes.Init).isLoaded);
            Assert.NotNull(Client.ClientController);
        }

        [Fact]
        public void MatchmakingReportsWhenItStartsAndStops()
        {
            Boot();
            var matchmaking = SharedSingletons.NetworkController.MatchmakingController;
            var changes = new List<bool>();
            matchmaking.OnChangeActive += changes.Add;

            Client.ClientController.StartMatchmaking();
            // StartMatchmaking enters FindMatch at once, before any frame runs.
            Assert.Equal(MatchmakingController.MatchmakerState.FindMatch, matchmaking.CurrentState);
            EngineLoop.RunFrames(30);
            Client.ClientController.StopMatchmaking();

            // Exactly one change to true and one to false; a repeated event would fail this.
            Assert.Equal(new[] { true, false }, changes);
            Assert.False(matchmaking.IsActive);
            Assert.Equal(MatchmakingController.MatchmakerState.None, matchmaking.CurrentState);
        }
    }
}
