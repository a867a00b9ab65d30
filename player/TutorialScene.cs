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
            GameObject eventSystem = NewObject("EventSystem", null, typeof(EventSystem));
            GameObject canvas = NewObject("TutorialCanvas", null, typeof(RectTransform), typeof(Canvas), typeof(CanvasGroup), typeof(TutorialSchematicCtrl));
            var schematic = canvas.GetComponent<TutorialSchematicCtrl>();
            GameObject pages = NewObject("pages", canvas.transform, typeof(RectTransform), typeof(ScrollRect), typeof(DragSnapper));
            GameObject content = NewObject("content", pages.transform, typeof(RectTransform));
            pages.GetComponent<ScrollRect>().content = (RectTransform)content.transform;
            // The pages, each an animation whose end tells the schematic that it was played.
            schematic.parts = Enumerable.Range(1, 3)
                .Select(i => NewObject("page" + i, content.transform, typeof(RectTransform), typeof(Animator), typeof(TutorialSchematicPart)).GetComponent<Animator>())
                .ToList();
            schematic.dragSnapper = pages.GetComponent<DragSnapper>();
            // The matching overlay, as the lobby has it, which the schematic's start of a match shows, with the mode's picture.
            GameObject matching = NewObject(nameof(MatchingUIController), canvas.transform, typeof(RectTransform), typeof(Canvas), typeof(FadeController), typeof(MatchingUIController));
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

        private static GameObject NewObject(string name, Transform parent, params System.Type[] components)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
                go.SetActive(true);
            }

            foreach (System.Type component in components)
            {
                go.AddComponent(component);
            }

            return go;
        }
    }
}
