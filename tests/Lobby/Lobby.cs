using Player;
using UI.UGUI;
using UnityEngine;

namespace Game.Tests.Lobby
{
    /// <summary>The start as a player starts it, up to the lobby.</summary>
    public static class Lobby
    {
        /// <summary>Boots a new world (the back end seeded from the start's data file) and runs frames until the lobby is open.</summary>
        public static void Open()
        {
            BootScenes.Load();
            RunUntil(() => WindowManager.GetLastPanelType() == PanelType.MatchGamePanel);
        }

        /// <summary>Runs frames until the condition holds, at most <paramref name="frames"/>.</summary>
        public static bool RunUntil(System.Func<bool> condition, int frames = 600)
        {
            for (int i = 0; i < frames && !condition(); i++)
            {
                EngineLoop.RunFrame();
            }

            return condition();
        }
    }
}
