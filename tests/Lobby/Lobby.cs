using Core.Matchmaking;
using Player;
using PlayFab;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Tests.Lobby
{
    /// <summary>The start as a player starts it, up to the lobby.</summary>
    public static class Lobby
    {
        /// <summary>
        /// Boots a new world (the back end seeded from the start's data file), runs frames until the lobby is open, and
        /// plays the tutorial as a new player does: the combat part's match, skipped; the lobby parts' steps, each part
        /// after a visit of the lobby (a match search begun and cancelled). The lobby is then a new player's after the tutorial.
        /// </summary>
        public static void Open()
        {
            SkipCombatPart();
            FollowPart("Canvas/MatchGamePanel/OnShop", "Canvas/ShopPanel/OnBack");
            foreach ((string button, string back) in new[] { ("OnEquipmentToCommonSlots", "CharacterEquipmentPanel/ClickBack"), ("ShowUpgradesPanel", "CharacterUpgradeBlock/CloseWindow") })
            {
                InputScript.Click("Canvas/MatchGamePanel/matchButtonController/matchButton/button");
                InputScript.Click("Canvas/MatchingUIController/OnPressAbortButton");
                FollowPart("Canvas/MatchGamePanel/" + button, "Canvas/" + back);
            }
        }

        /// <summary>Boots a new world and runs frames until the lobby is open: a new player's lobby, which offers the tutorial.</summary>
        public static void OpenNew()
        {
            NewProcessAttribute.Start();
            BootScenes.Load();
            RunUntil(() => WindowManager.GetLastPanelType() == PanelType.MatchGamePanel);
        }

        /// <summary>Boots a new world, opens the lobby and skips the tutorial's combat match, which its window's OK starts: back in the lobby, the first lobby part begins.</summary>
        public static void SkipCombatPart()
        {
            OpenNew();
            InputScript.Click("Canvas/StartDeathMatchForestTutorialWindow/OnButtonOkPressed");
            RunUntil(() => Shown("UIBattleManager/UITutorialFastFinishPanel"));
            InputScript.Click("UIBattleManager/UITutorialFastFinishPanel/skipButton");
        }

        /// <summary>A lobby part of the tutorial: the button that the teacher's arrow is on, then the window's back button that it moves to.</summary>
        public static void FollowPart(string button, string back)
        {
            RunUntil(() => Shown(button + "/arrow"));
            InputScript.Click(button);
            RunUntil(() => Shown(back + "/arrow"));
            InputScript.Click(back);
            RunUntil(() => !TutorialManager.TutorialIsActive);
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

        /// <summary>Clicks the object at the path and runs frames until the condition holds, at most <paramref name="frames"/>.</summary>
        public static bool ClickUntil(string path, System.Func<bool> condition, int frames = 600)
        {
            InputScript.Click(path);
            return RunUntil(condition, frames);
        }

        /// <summary>The server raises the signed-in player to the level and the game reloads the player's data: runs frames until it reads the level.</summary>
        public static bool RaiseLevel(int level, int frames = 600)
        {
            Me.ReadOnlyData["level"] = level.ToString();
            PlayFabUserInfoCtrl.UpdateUserInfo();
            return RunUntil(() => PlayFabUserInfoCtrl.currentLevel == level, frames);
        }

        /// <summary>The pages of the lobby's mode carousel, a match type's tile each.</summary>
        public const string Modes = "Canvas/MatchGamePanel/MapSelectorBannerHolder/scrollSnap/MatchTypeUIHandler(Clone)";

        /// <summary>Chooses the match type as the player does: a drag on the mode carousel from its page to the first page's place.</summary>
        public static void ChooseMatchType(MatchType type)
        {
            RunUntil(() => Shown(Modes));
            InputScript.Drag($"{Modes}[{System.Array.IndexOf(MatchTypeExtensions.SortedMatchTypes, type)}]", Modes + "[0]");
        }

        /// <summary>The signed-in player as the back end keeps it.</summary>
        public static PlayFabBackEnd.Player Me
        {
            get { return PlayFabBackEnd.FindPlayer(PlayFabCtrl.PlayFabId); }
        }

        /// <summary>The object at the path is active, as GameObject.Find sees it.</summary>
        public static bool Shown(string path)
        {
            return GameObject.Find(path) != null;
        }

        /// <summary>The text at the path; null when no active object is there.</summary>
        public static string Text(string path)
        {
            return GameObject.Find(path)?.GetComponent<Text>().text;
        }
    }
}
