using System.Collections.Generic;
using System.Reflection;
using Core;
using SolleTia.BackEnd;
using UnityEngine.Networking;

namespace Game.Tests.Battle
{
    /// <summary>The start as a player starts it, from the lobby's match type button (the match search) into a match of the match server's stand-in.</summary>
    public static class Battle
    {
        public const string MatchButton = "Canvas/MatchGamePanel/matchButtonController/mapSelectorPanel/handlersContainer/MatchTypeUIHandler(Clone)/OnClick";

        /// <summary>
        /// Opens the lobby as a new process would: the title data that an earlier test's world left in the game's
        /// static cache is dropped, so that the new world reads every key (the server regions among them) anew.
        /// </summary>
        public static void OpenLobby()
        {
            var cache = (Dictionary<string, string>)typeof(PlayFabTitleDataCtrl).GetField("titleData", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            cache.Clear();
            Lobby.Lobby.Open();
        }

        /// <summary>Opens the lobby, presses the death match's button and runs frames until the player's user object is in the battle.</summary>
        public static void Join()
        {
            OpenLobby();
            Player.InputScript.Click(MatchButton);
            Lobby.Lobby.RunUntil(() => ClientScene.ready && SharedSingletons.Game.InGameUsers.LocalUser?.UserObject != null);
        }
    }
}
