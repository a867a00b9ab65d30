/*
 * Follows the loading canvas from the lobby, through the battle load, until it hides, reading its
 * progress text and tip through InputScript.Show.
 */
using Core;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests.Battle
{
    public class LoadingScreenTests
    {
        [Fact]
        public void TheLoadingScreenCoversTheBattleWhileItLoadsWithItsProgressAndATipThenHides()
        {
            Lobby.Lobby.Open();
            var canvas = GameObject.Find("LoadingCanvas").GetComponent<Canvas>();
            Assert.True(Lobby.Lobby.RunUntil(() => !canvas.enabled, 30)); // not over the lobby, once the tutorial's match has gone

            InputScript.Click(Battle.MatchButton);
            // Waits for the load to start, because the canvas is checked only while loading is in
            // progress.
            Assert.True(Lobby.Lobby.RunUntil(() => Client.ScenesManager.LoadingInProgress));
            Assert.True(canvas.enabled);
            Assert.Contains("loadingProgressValue: text \"0\"", InputScript.Show("LoadingCanvas"));
            // One frame is run before the tip's text is read, so the tip shows a frame after the
            // progress.
            EngineLoop.RunFrame();
            Assert.Contains("tipsLabel: text \"loading_tip_joystick\"", InputScript.Show("LoadingCanvas"));

            Assert.True(Lobby.Lobby.RunUntil(() => !Client.ScenesManager.LoadingInProgress, 30));
            // One more frame after loading ends lets the progress text reach 100.
            EngineLoop.RunFrame();
            Assert.Contains("loadingProgressValue: text \"100\"", InputScript.Show("LoadingCanvas"));
            Assert.True(Lobby.Lobby.RunUntil(() => !canvas.enabled, 120));
        }
    }
}
