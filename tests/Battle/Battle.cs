using Core;
using Game.Tests.Lobby;
using Player;
using UnityEngine.Networking;

namespace Game.Tests.Battle
{
    /// <summary>The start as a player starts it, from the lobby's match button into a match of the match server's stand-in.</summary>
    public static class Battle
    {
        public const string MatchButton = "Canvas/MatchGamePanel/matchButtonController/matchButton/button";

        /// <summary>Opens the lobby, presses the match button and runs frames until the player's user object is in the battle.</summary>
        public static void Join()
        {
            Lobby.Lobby.Open();
            InputScript.Click(MatchButton);
            Lobby.Lobby.RunUntil(() => SharedSingletons.Game.InGameUsers.LocalUser?.UserObject != null);
        }
    }
}
