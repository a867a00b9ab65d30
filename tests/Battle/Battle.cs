using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Core;
using Core.Matchmaking;
using SolleTia.BackEnd;
using UnityEngine.Networking;

namespace Game.Tests.Battle
{
    /// <summary>The start as a player starts it, from the lobby's match button (the match search) into a match of the match server's stand-in.</summary>
    public static class Battle
    {
        public const string MatchButton = "Canvas/MatchGamePanel/matchButtonController/matchButton/button";

        /// <summary>
        /// Opens the lobby, presses the match button (or the tile of the match type given) and runs frames until the
        /// player's user object is in the battle.
        /// </summary>
        public static void Join(MatchType? type = null)
        {
            Lobby.Lobby.Open();
            if (type == null)
            {
                Player.InputScript.Click(MatchButton);
            }
            else
            {
                UnityEngine.Object.FindObjectsOfType<UI.UGUI.MatchTypeUIHandler>().Single(h => h.MatchType == type).OnClick();
            }

            Lobby.Lobby.RunUntil(() => ClientScene.ready && SharedSingletons.Game.InGameUsers.LocalUser?.UserObject != null);
        }
    }
}
