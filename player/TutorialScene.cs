// The start's copy of the water defence tutorial's scene, which is not written as a scene file: the
// schematic of the mode's rules, its pages in a scroll view that snaps to a page, and its buttons;
// SceneFiller fills the rest.
using System.Linq;
using ClientSideTutorials.Scripts.GameStateChecker;
using Core.Matchmaking;
using UI.UGUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    public static class TutorialScene
    {
        public static void Load()
        {
            GameObject eventSystem = BattleScene.NewObject("EventSystem", null, typeof(EventSystem));
            GameObject canvas = BattleScene.NewObject("TutorialCanvas", null, typeof(RectTransform), typeof(Canvas), typeof(CanvasGroup), typeof(TutorialSchematicCtrl));
            var schematic = canvas.GetComponent<TutorialSchematicCtrl>();
            GameObject pages = BattleScene.NewObject("pages", canvas.transform, typeof(RectTransform), typeof(ScrollRect), typeof(DragSnapper));
            GameObject content = BattleScene.NewObject("content", pages.transform, typeof(RectTransform));
            pages.GetComponent<ScrollRect>().content = (RectTransform)content.transform;
            // The pages: animations whose end (an animation event for TutorialSchematicPart) tells the schematic that the page was played.
            schematic.parts = Enumerable.Range(1, 3)
                .Select(i => BattleScene.NewObject("page" + i, content.transform, typeof(RectTransform), typeof(Animator), typeof(TutorialSchematicPart)).GetComponent<Animator>())
                .ToList();
            schematic.dragSnapper = pages.GetComponent<DragSnapper>();
            // The matching overlay, as the lobby has it, which the schematic's start of a match shows, with the mode's picture.
            GameObject matching = BattleScene.NewObject(nameof(MatchingUIController), canvas.transform, typeof(RectTransform), typeof(Canvas), typeof(FadeController), typeof(MatchingUIController));
            BootScenes.Set(matching.GetComponent<MatchingUIController>(), "parentCanvas", matching.GetComponent<Canvas>());
            BootScenes.Set(matching.GetComponent<FadeController>(), "rootCanvas", matching.GetComponent<Canvas>());
            matching.GetComponent<Canvas>().enabled = false;

            GameObject[] roots = { eventSystem, canvas };
            SceneFiller.Fill(roots);
            var info = (MatchingInfoPanel)BootScenes.FindField(typeof(MatchingUIController), "matchingInfoPanel").GetValue(matching.GetComponent<MatchingUIController>());
            BootScenes.Set(info, "matchTypeImages", new[] { new MatchTypeImageInfo { MatchType = MatchType.WaterDefence, PrefabName = "LoadingScreenWaterDefence" } });
            foreach (GameObject root in roots)
            {
                BootScenes.Activate(root);
            }
        }
    }
}
