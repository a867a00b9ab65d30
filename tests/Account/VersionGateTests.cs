using Player;
using PlayFab;
using UI.UGUI;
using UnityEngine;
using Xunit;
using static Game.Tests.Lobby.Lobby;

namespace Game.Tests.Account
{
    public class VersionGateTests
    {
        [Fact]
        public void AMinimalVersionAboveTheBuildsShowsTheOldVersionWarningAndTheLobbyStaysClosed()
        {
            BootScenes.Load();
            // The key that this build (a debug build, not a dev one) reads at the basic load; the build is 1.1.
            PlayFabBackEnd.TitleData["minimalBuildVersionReliase"] = "1.2";

            Assert.False(Lobby.Lobby.RunUntil(Screen.InLobby));
            Assert.NotNull(GameObject.Find("Canvas/Notifications/OldVersionWarningWindow(Clone)"));
            Assert.Equal("backend_outdated_version_error_msg", Screen.Notice());
            Assert.Equal(PanelType.UserPanel, WindowManager.GetLastPanelType());
        }
    }
}
