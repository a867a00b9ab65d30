using Player;
using PlayFab;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using Xunit;
using static Game.Tests.Lobby.Lobby;

namespace Game.Tests.Account
{
    public class SettingsTests
    {
        private const string Tab = "Canvas/SettingsPanel/settingsTabPanel/";
        /// <summary>
        /// Path prefixes of the panel's two tabs; every control is found by appending its object
        /// name, so a renamed tab object breaks each path below.
        /// </summary>
        private const string Name = "Canvas/SettingsPanel/changeNameTabPanel/";

        [Fact]
        public void TheVolumeIsKeptAndAppliedTheRegionShownAndLoggingOutReturnsToTheLoginPanel()
        {
            BootScenes.Load();
            // The game's title data outlives an earlier test's boot, so that the regions would not be new to this boot's
            // region controller; the same regions in another string are.
            PlayFabBackEnd.TitleData["regionsInfo"] += " ";
            // RunUntil returns whether the condition came true within its bound; InLobby needs
            // both the match panel on top and a non-empty PlayFab id.
            Assert.True(Lobby.Lobby.RunUntil(Screen.InLobby));
            Screen.Click("Canvas/MatchGamePanel/OnSettings");
            // Screen.Click has already run one frame, so the label is read as the opened panel
            // filled it, spelling of its object name included.
            Assert.Equal("eu", Text(Tab + "RegionNameDispalay"));

            // The slider object and the PlayerPrefs key share one constant; Screen.Type runs no
            // frame, so both the stored and the applied value must change within the typing
            // itself.
            Screen.Type(Tab + VolumeCtrl.FX_VOLUME_NAME, "0.25");
            Assert.Equal(0.25f, PlayerPrefs.GetFloat(VolumeCtrl.FX_VOLUME_NAME));
            Assert.Equal(0.25f, VolumeCtrl.fxVolume);
            Screen.Click("Canvas/SettingsPanel/OnTapBackButton");
            // Closing and reopening the panel shows the slider still at 0.25, so the value
            // outlives the panel.
            Screen.Click("Canvas/MatchGamePanel/OnSettings");
            Assert.Equal(0.25f, GameObject.Find(Tab + VolumeCtrl.FX_VOLUME_NAME).GetComponent<UnityEngine.UI.Slider>().value);

            Screen.Click("Canvas/SettingsPanel/OnTapLogOutBUtton");
            // Ok answers the confirmation window that the log-out button raises, by clicking the
            // newest window that has an OnOkButton.
            Screen.Ok();

            Assert.Equal(PanelType.UserPanel, WindowManager.GetLastPanelType());
            Assert.True(GameObject.Find("Canvas/UserPanel").GetComponent<Canvas>().enabled);
            // LoggedIn reads the stored PlayFab id, which must now be empty.
            Assert.False(Screen.LoggedIn());
        }

        [Fact]
        public void TheFirstNameChangeIsFreeTheNextIsPaidAndAWrongOrRefusedNameShowsItsError()
        {
            Lobby.Lobby.Open();
            PlayFabBackEnd.Player me = PlayFabBackEnd.FindPlayer(PlayFabCtrl.PlayFabId);
            // A second player holding "Taken" makes the back end refuse that name in the last loop
            // case.
            PlayFabBackEnd.CreatePlayer().DisplayName = "Taken";
            Screen.Click("Canvas/MatchGamePanel/OnSettings");
            Screen.Click("Canvas/SettingsPanel/OnChangeNameTabPressed");

            // Checks of the tab's own, then the back end's refusal.
            foreach ((string name, string error) in new[] { ("", "change_name_wrong_length"), (PlayFabCtrl.UserName, "change_name_same_name"), ("Taken", "The display name Taken is taken") })
            {
                // The first two cases are keys that the tab raises itself; the third is the back
                // end's own message, shown as it comes.
                Screen.Type(Name + "userNameInput", name);
                Screen.Click(Name + "OnPressChangeNameButton");
                // Three frames let the back end's reply arrive before the notice is read.
                EngineLoop.RunFrames(3);
                Assert.Equal(error, Screen.Notice());
                // Each window is answered before the next case types its name.
                Screen.Ok();
            }

            Screen.Type(Name + "userNameInput", "Zed");
            Screen.Click(Name + "OnPressChangeNameButton");
            EngineLoop.RunFrames(5);
            Assert.Equal("Zed", me.DisplayName);
            // The first change leaves the 1000 MO untouched: it is free.
            Assert.Equal(1000, me.Currency["MO"]);
            Screen.Ok();

            Screen.Type(Name + "userNameInput", "Zorro");
            Screen.Click(Name + "OnPressChangeNameButton");
            EngineLoop.RunFrames(5);
            Assert.Equal("change_name_success", Screen.Notice());
            Assert.Equal("Zorro", me.DisplayName);
            // The second change costs 100: 1000 becomes 900, and the player's data counts two
            // changes.
            Assert.Equal(900, me.Currency["MO"]);
            Assert.Equal("2", me.Data["changeNameCount"]);
            Screen.Ok();

            // Too little money for the paid change: nothing is sent.
            me.Currency["MO"] = 50;
            Screen.Click("Canvas/SettingsPanel/OnTapBackButton");
            // The panel is closed before the game reloads the player's info, so the reopened tab
            // starts from the reloaded balance.
            PlayFabUserInfoCtrl.UpdateUserInfo(null, true, false);
            EngineLoop.RunFrames(3);
            Screen.Click("Canvas/MatchGamePanel/OnSettings");
            Screen.Click("Canvas/SettingsPanel/OnChangeNameTabPressed");
            Screen.Type(Name + "userNameInput", "Zack");
            Screen.Click(Name + "OnPressChangeNameButton");
            // No frames run after the press, so the refusal is raised at the click, before any
            // request.
            Assert.Equal("change_name_not_enough_bills", Screen.Notice());
            Assert.Equal("Zorro", me.DisplayName);
        }
    }
}
