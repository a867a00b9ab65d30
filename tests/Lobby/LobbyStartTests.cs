/*
 * Checks a first start from end to end with Lobby.Open. The player is logged in, the back end
 * holds the current device id under the AndroidDevice login kind, the match panel is the last
 * panel, the starting character and 1000 MO are present, the name is shown and the user panel's
 * canvas is off.
 */
using PlayFab;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using Xunit;

namespace Game.Tests.Lobby
{
    public class LobbyStartTests
    {
        [Fact]
        public void TheFirstStartLogsInWithANewDeviceIdAndReachesTheLobby()
        {
            Lobby.Open();

            Assert.True(PlayFabCtrl.IsLogged);
            PlayFabBackEnd.Player player = PlayFabBackEnd.FindPlayer(PlayFabCtrl.PlayFabId);
            Assert.Equal(DeviceIdLogin(), player.Logins[PlayFabBackEnd.LoginKind.AndroidDevice]);
            Assert.Equal(PanelType.MatchGamePanel, WindowManager.GetLastPanelType());
            Assert.Contains("Character-Armorer", PlayFabCharacterCtrl.AvaileableCharacters);
            Assert.Equal("1000", Lobby.Text("Canvas/CurrencyDisplay/MO"));
            Assert.Equal(PlayFabCtrl.UserName, Lobby.Text("Canvas/UserInfoDisplay/nameText"));
            Assert.False(GameObject.Find("Canvas/UserPanel").GetComponent<Canvas>().enabled);
        }

        /// <summary>
        /// The id the game reports for this device, which must equal the one the back end stored
        /// for the login.
        /// </summary>
        private static string DeviceIdLogin()
        {
            return Network.Logins.DeviceIdController.GetCurrentDeviceId();
        }
    }
}
