/*
 * Drives sign-up, sign-in, password recovery and the settings' account tab through the login
 * screens, and checks each outcome both on screen and in PlayFabBackEnd, whose players, logins and
 * sent recovery e-mails the asserts read directly. Each test opens the lobby first and logs out
 * for the login screens; tests that need an existing account sign alice up and log out again.
 * Failing cases run a fixed number of frames instead of waiting on a condition, then check the
 * notice and that no login happened.
 */
using Game.Tests.Lobby;
using Network.Logins;
using PlayFab;
using SolleTia.BackEnd;
using UnityEngine;
using Xunit;
using static Game.Tests.Lobby.Lobby;

namespace Game.Tests.Account
{
    public class LoginTests
    {
        [Fact]
        public void APlayerSignsUpLogsOutAndSignsInAgainWithNameAndPassword()
        {
            Lobby.Lobby.Open();
            Screen.LogOut();
            Screen.SignUp("alice", "alice@example.com", "secret1", "secret1");
            Assert.True(Lobby.Lobby.RunUntil(Screen.InLobby));
            // Kept so that the checks below can show that signing in reaches this account and not
            // a new one.
            string alice = PlayFabCtrl.PlayFabId;
            // The device is linked to the new account.
            Assert.Equal(DeviceIdController.GetCurrentDeviceId(), PlayFabBackEnd.FindPlayer(alice).Logins[PlayFabBackEnd.LoginKind.AndroidDevice]);

            Screen.LogOut();
            // Confirms that the logout took effect, so the sign-in below starts with no session.
            Assert.False(Screen.LoggedIn());
            Screen.SignIn("alice", "secret1");

            Assert.True(Lobby.Lobby.RunUntil(Screen.InLobby));
            Assert.Equal(alice, PlayFabCtrl.PlayFabId);
            Assert.Equal("alice", Text("Canvas/UserInfoDisplay/nameText"));
        }

        /// <summary>
        /// Each row breaks one rule: a two-letter name, two different passwords, or a five-letter
        /// password; the valid values elsewhere are five and seven letters long.
        /// </summary>
        [Theory]
        [InlineData("al", "secret1", "secret1", "account_creation_short_username_error_msg")]
        [InlineData("alice", "secret1", "secret2", "account_creation_different_password_error_msg")]
        [InlineData("alice", "short", "short", "account_creation_short_password_error_msg")]
        public void SignUpChecksItsFieldsBeforeAnAccountIsMade(string name, string password, string again, string error)
        {
            Lobby.Lobby.Open();
            Screen.LogOut();
            // Counted beforehand, so any account made despite a failed check would show as a
            // larger count.
            int players = PlayFabBackEnd.Players.Count;

            Screen.SignUp(name, "alice@example.com", password, again);
            EngineLoop.RunFrames(10);

            Assert.Equal(error, Screen.Notice());
            Assert.Equal(players, PlayFabBackEnd.Players.Count);
            Assert.False(Screen.LoggedIn());
        }

        [Theory]
        [InlineData("alice", "wrong11", "Invalid e-mail address, user name or password")]
        [InlineData("bob", "secret1", "No account bob")]
        public void SignInWithAWrongPasswordOrAnUnknownNameShowsTheBackEndsError(string name, string password, string error)
        {
            Lobby.Lobby.Open();
            Screen.LogOut();
            // With alice in place, the first row tests a wrong password for a known name and the
            // second a name with no account.
            Screen.SignUp("alice", "alice@example.com", "secret1", "secret1");
            Lobby.Lobby.RunUntil(Screen.InLobby);
            Screen.LogOut();

            Screen.SignIn(name, password);
            EngineLoop.RunFrames(10);

            // The notice is the back end's own error text, unlike the keys that the sign-up checks
            // show.
            Assert.Equal(error, Screen.Notice());
            Assert.False(Screen.LoggedIn());
        }

        [Fact]
        public void TheRecoveryEmailGoesToAKnownAddressOnlyAndItsWindowStaysOpenOtherwise()
        {
            Lobby.Lobby.Open();
            Screen.LogOut();
            Screen.SignUp("alice", "alice@example.com", "secret1", "secret1");
            Lobby.Lobby.RunUntil(Screen.InLobby);
            Screen.LogOut();

            Screen.Type("Canvas/UserPanel/userNameLogin", "nobody@example.com");
            Screen.Click("Canvas/UserPanel/OnRecoverPasswordButtonPressed");
            Screen.Click("Canvas/UserPanel/recoveryEmailWindow/OnPressSend");
            EngineLoop.RunFrames(5);
            // A send to an address that no account holds fails.
            Assert.Equal("login_recovery_email_failed_message", Screen.Notice());
            Screen.Ok();

            // Typing here relies on the window having stayed open after the failure.
            Screen.Type("Canvas/UserPanel/recoveryEmailWindow/emailInput", "alice@example.com");
            Screen.Click("Canvas/UserPanel/recoveryEmailWindow/OnPressSend");
            EngineLoop.RunFrames(5);

            Assert.Equal("login_recovery_email_success_message", Screen.Notice());
            // Only the second send is recorded; the failed one sent nothing.
            Assert.Equal(new[] { "alice@example.com" }, PlayFabBackEnd.RecoveryEmailsSent);
            Assert.Null(GameObject.Find("Canvas/UserPanel/recoveryEmailWindow"));
        }

        [Fact]
        public void TheAccountsTabRelinksTheDeviceAndGivesTheGuestAnEmailAndPassword()
        {
            Lobby.Lobby.Open();
            PlayFabBackEnd.Player guest = PlayFabBackEnd.FindPlayer(PlayFabCtrl.PlayFabId);
            Screen.Click("Canvas/MatchGamePanel/OnSettings");
            Screen.Click("Canvas/SettingsPanel/OnAccountTabPressed");
            EngineLoop.RunFrames(3);

            // The device's link: off (it is the last one), then on again with a new id.
            Screen.Click("Canvas/SettingsPanel/accountTabPanel/AndroidDeviceAccount/actionButton");
            // Unlinking the last login first asks for confirmation, which the Ok below gives.
            Assert.Equal("linked_accounts_confirm_last_unlink_message", Screen.Notice());
            Screen.Ok();
            EngineLoop.RunFrames(5);
            Assert.False(guest.Logins.ContainsKey(PlayFabBackEnd.LoginKind.AndroidDevice));
            Assert.False(DeviceIdController.HasCurrentDeviceId());
            Screen.Ok();
            Screen.Click("Canvas/SettingsPanel/accountTabPanel/AndroidDeviceAccount/actionButton");
            Screen.Ok();
            EngineLoop.RunFrames(5);
            // The new device id is linked to the same guest record, not to a new player.
            Assert.Equal(DeviceIdController.GetCurrentDeviceId(), guest.Logins[PlayFabBackEnd.LoginKind.AndroidDevice]);
            Screen.Ok();

            // An e-mail and password: the form's checks, then the link.
            const string form = "Canvas/SettingsPanel/accountTabPanel/createAccPanel/";
            Screen.Click("Canvas/SettingsPanel/accountTabPanel/SolletiaAccount/actionButton");
            Screen.Type(form + "emailInput", "carol@example.com");
            Screen.Type(form + "passwordInput", "secret1");
            Screen.Type(form + "confirmPasswordInput", "secret2");
            Screen.Click(form + "OnConfirmUsernameBtnPressed");
            // The mismatch shows in the form's own label at once, with no frames run and nothing
            // sent.
            Assert.Equal("account_creation_different_password_error_msg", Text(form + "wrongDataLabel"));
            Screen.Type(form + "confirmPasswordInput", "secret1");
            Screen.Click(form + "OnConfirmUsernameBtnPressed");
            EngineLoop.RunFrames(5);

            // The notice holds the linked account's name and the message key, separated by a
            // newline.
            Assert.Equal("SolletiaAccount\nsettings_successful_link_message", Screen.Notice());
            Assert.Equal("carol@example.com", guest.Email);
            // The form asks for no user name, yet the guest now has one that begins with user.
            Assert.StartsWith("user", guest.Username);
        }
    }
}
