/*
 * Opens the battle settings, checks the stats table and volume, then leaves the match and checks
 * that both the client and the server let go of it.
 */
using System.Linq;
using Assets.Scripts.UI.Options;
using Core;
using MatchServer;
using Player;
using SolleTia.BackEnd;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests.Battle
{
    public class OptionsTests
    {
        private const string Settings = "UIBattleManager/panelsController/settingsPanel";

        [Fact]
        public void TheSettingsShowTheStatsTableSetTheVolumeAndTheExitLeavesTheMatchForTheLobby()
        {
            Battle.Join();

            InputScript.Click("UIBattleManager/settingsButton");
            // The player's own row is keyed by user name in the blue grid.
            Assert.Contains($"statsTable/blueGrid/{PlayFabCtrl.UserName}/nameLabel: text \"{PlayFabCtrl.UserName}\"", InputScript.Show(Settings));
            // Typing "0.25" into the slider sets the effects volume to 0.25f.
            InputScript.Type(Settings + "/content/volume/slider", "0.25");
            Assert.Equal(0.25f, UIVolumeCtrl.fxVolume);

            InputScript.Click(Settings + "/leaveButton");
            InputScript.Click(Settings + "/gameExitPanel/confirmButton");
            // The return to the menu scene gets a limit of 300.
            Assert.True(Lobby.Lobby.RunUntil(() => SceneManager.GetActiveScene().name == BootScenes.Menu, 300));
            Assert.Empty(Server.Users); // the server had the leave
            Assert.Null(SharedSingletons.NetworkController.ServerController.CurrentServer);
        }
    }
}
