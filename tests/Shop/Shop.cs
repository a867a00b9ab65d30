using Game.Tests.Lobby;
using Player;
using PlayFab;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Tests.Shop
{
    /// <summary>The shop and the lobby's other windows as a player reaches them from the start.</summary>
    public static class Shop
    {
        public const string Panel = "Canvas/ShopPanel";

        /// <summary>Opens the lobby on a new device, then the shop by its button, on the tab of that name.</summary>
        public static void Open(string tab = null)
        {
            PlayerPrefs.DeleteAll();
            Lobby.Lobby.Open();
            InputScript.Click("Canvas/MatchGamePanel/OnShop");
            Frames(2);
            if (tab != null)
            {
                InputScript.Click(Panel + "/" + tab);
                Frames(2);
            }
        }

        /// <summary>Clicks the object at the path and runs frames until the condition holds.</summary>
        public static bool ClickUntil(string path, System.Func<bool> condition, int frames = 60)
        {
            InputScript.Click(path);
            return Lobby.Lobby.RunUntil(condition, frames);
        }

        public static void Frames(int count)
        {
            EngineLoop.RunFrames(count);
        }

        /// <summary>The logged-in player as the back end keeps it.</summary>
        public static PlayFabBackEnd.Player Player
        {
            get { return PlayFabBackEnd.FindPlayer(PlayFabCtrl.PlayFabId); }
        }

        public static int Balance(string currency)
        {
            return Player.Currency[currency];
        }

        /// <summary>The object at the path is active, as GameObject.Find sees it.</summary>
        public static bool Shown(string path)
        {
            return GameObject.Find(path) != null;
        }

        public static string Text(string path)
        {
            return GameObject.Find(path)?.GetComponent<Text>().text;
        }
    }
}
