using Player;
using UnityEngine;

namespace Game.Tests.Shop
{
    /// <summary>The shop and the lobby's other windows as a player reaches them from the start.</summary>
    public static class Shop
    {
        public const string Panel = "Canvas/ShopPanel";

        /// <summary>Opens the lobby on a new device, then the shop by its button, on the tab of that name.</summary>
        public static void Open(string tab = null)
        {
            Lobby.Lobby.Open();
            InputScript.Click("Canvas/MatchGamePanel/OnShop");
            Frames(2);
            if (tab != null)
            {
                InputScript.Click(Panel + "/" + tab);
                Frames(2);
            }
        }

        public static void Frames(int count)
        {
            EngineLoop.RunFrames(count);
        }

        public static int Balance(string currency)
        {
            return Lobby.Lobby.Me.Currency[currency];
        }
    }
}
