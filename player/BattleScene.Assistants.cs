// The start's copy of the "battle" scene, its in-game tutorial: the battle UI's tutorial pop-ups and
// the hint that the battle shows to new players.
using System.Linq;
using Assets.Scripts.UI.Common;
using Core.Matchmaking;
using InGameTutorialsAssistants;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class BattleScene
    {
        /// <summary>
        /// The death match's tutorial pop-ups, for players up to level 3, one after another, each closed by its button;
        /// and the move stick's hint, shown to players up to level 3 while no pop-up is shown.
        /// </summary>
        private static void Assistants(GameObject battleUi)
        {
            var popups = NewObject("tutorialPopups", battleUi.transform, typeof(RectTransform), typeof(UIGamePopupsController)).GetComponent<UIGamePopupsController>();
            GameObject[] shown = new[] { "tutorial_popup_deathmatch_goal", "tutorial_popup_deathmatch_controls" }.Select(text =>
            {
                GameObject popup = NewObject(text, popups.transform, typeof(RectTransform), typeof(Text));
                popup.GetComponent<Text>().text = text;
                SceneListener.Wire(NewObject("closeButton", popup.transform, typeof(RectTransform), typeof(Button)), popups, nameof(UIGamePopupsController.OnPopupClose), popup);
                popup.SetActive(false);
                return popup;
            }).ToArray();
            BootScenes.Set(popups, "popupSettings", new[] { new PopupSettings { MatchType = MatchType.DeathMatch, MaxLevelToShow = 3, popups = shown } });

            var movementJoystick = (Component)BootScenes.FindField(typeof(UIBattleManager), "movementJoystick").GetValue(battleUi.GetComponent<UIBattleManager>());
            GameObject hint = NewObject("hint", movementJoystick.transform, typeof(RectTransform), typeof(Text), typeof(AssistantToSpecificLevel));
            hint.GetComponent<Text>().text = "tutorial_hint_move_stick";
        }
    }
}
