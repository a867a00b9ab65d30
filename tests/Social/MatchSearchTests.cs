/*
 * Checks that choosing a match type in the lobby starts a search for that type and that the
 * matching panel keeps showing it. Cancelling stops the search and removes the panel.
 */
using System.Linq;
using Core;
using Core.Matchmaking;
using Player;
using PlayFab;
using UI.UGUI;
using UnityEngine;
using Xunit;

namespace Game.Tests.Social
{
    public class MatchSearchTests
    {
        private const string Matching = "Canvas/MatchingInfoPanel";

        /// <summary>
        /// The true argument includes inactive children; First throws if no handler has the type.
        /// </summary>
        private static void Choose(MatchType type)
        {
            Object.FindObjectOfType<MapSelectorPanel>().GetComponentsInChildren<MatchTypeUIHandler>(true).First(h => h.MatchType == type).OnClick();
        }

        [Fact]
        public void AChosenMatchTypeIsSearchedForWithTheTimeShownUntilTheSearchIsCancelled()
        {
            Lobby.Lobby.Open();
            // With no lobbies held, the search cannot find a match and stays active.
            PlayFab.PlayFabBackEnd.Lobbies.Clear(); // no game server is up: the match server's stand-in closes its lobby

            Choose(MatchType.Captured);
            Assert.True(Lobby.Lobby.RunUntil(() => SharedSingletons.NetworkController.MatchmakingController.IsActive));
            Assert.Equal(MatchType.Captured, SharedSingletons.NetworkController.MatchmakingController.ExpectedMatchData.RequestedMatchType);
            // Runs 1350 frames with the search still going, then reads the matching panel.
            Lobby.Lobby.RunUntil(() => false, 45 * 30);
            string shown = InputScript.Show(Matching);
            Assert.Contains("text \"lobby_searching_for_server\"", shown);
            Assert.Contains("fill 0.5", shown);
            Assert.True(SharedSingletons.NetworkController.MatchmakingController.IsActive);

            InputScript.Click("Canvas/MatchingUIController/OnPressAbortButton");
            Assert.True(Lobby.Lobby.RunUntil(() => !SharedSingletons.NetworkController.MatchmakingController.IsActive));
            // GameObject.Find returns null for missing or inactive objects, so the panel must be
            // gone or hidden.
            Assert.Null(GameObject.Find(Matching));
        }
    }
}
