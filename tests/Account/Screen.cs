using System.Linq;
using Player;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Tests.Account
{
    /// <summary>The player's side of the lobby's windows: clicks and typing through the start's input, and what the screen shows.</summary>
    internal static class Screen
    {
        public static void Click(string path)
        {
            InputScript.Click(path);
            EngineLoop.RunFrame();
        }

        public static void Type(string path, string text)
        {
            InputScript.Type(path, text);
        }

        /// <summary>The text of the newest notification window, or null when none is open.</summary>
        public static string Notice()
        {
            Transform windows = GameObject.Find("Canvas/Notifications").transform;
            return windows.Cast<Transform>().Select(w => w.Find("textLabel")?.GetComponent<Text>()?.text).LastOrDefault(t => t != null);
        }

        /// <summary>Answers the newest notification window with OK.</summary>
        public static void Ok()
        {
            Transform last = GameObject.Find("Canvas/Notifications").transform.Cast<Transform>().Last(w => w.Find("OnOkButton") != null);
            Click("Canvas/Notifications/" + last.name + "/OnOkButton");
        }

        public static bool InLobby()
        {
            return WindowManager.GetLastPanelType() == PanelType.MatchGamePanel && LoggedIn();
        }

        /// <summary>Whether the game holds a signed-in player (its log-out keeps the back end's session).</summary>
        public static bool LoggedIn()
        {
            return !string.IsNullOrEmpty(SolleTia.BackEnd.PlayFabCtrl.PlayFabId);
        }

        /// <summary>Settings, log out, and OK to the question that follows: back at the login panel.</summary>
        public static void LogOut()
        {
            Click("Canvas/MatchGamePanel/OnSettings");
            Click("Canvas/SettingsPanel/OnTapLogOutBUtton");
            EngineLoop.RunFrame();
            Ok();
        }

        /// <summary>From the login panel: an existing account, by user name and password (a first press opens the form where it is closed).</summary>
        public static void SignIn(string name, string password)
        {
            Click("Canvas/UserPanel/OnLoginWithExistingAccountPressed");
            Click("Canvas/UserPanel/OnLoginTypeManual");
            Type("Canvas/UserPanel/userNameLogin", name);
            Type("Canvas/UserPanel/userPasswordLogin", password);
            InputScript.Click("Canvas/UserPanel/OnSignIn");
            InputScript.Click("Canvas/UserPanel/OnSignIn");
        }

        /// <summary>From the login panel: a new account with user name, e-mail and the password twice (a first press opens the form).</summary>
        public static void SignUp(string name, string email, string password, string again)
        {
            Click("Canvas/UserPanel/OnLoginWithExistingAccountPressed");
            Click("Canvas/UserPanel/OnLoginTypeManual");
            Type("Canvas/UserPanel/userNameCreate", name);
            Type("Canvas/UserPanel/userEmailCreate", email);
            Type("Canvas/UserPanel/userPasswordCreate", password);
            Type("Canvas/UserPanel/userPassword2Create", again);
            Click("Canvas/UserPanel/OnSignUp");
            Click("Canvas/UserPanel/OnSignUp");
        }
    }
}
