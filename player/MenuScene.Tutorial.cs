// The start's copy of the "menu" scene, its tutorial of steps: the teacher's cloud and the arrows
// (UGUITutorialCtrl), the tutorial's events and the steps of the lobby's abilities and weapons part.
using ClientSideTutorials.Scripts.Tutorial.Actions;
using Tutorial.UGUI;
using UI.UGUI;
using UnityEngine;

namespace Player
{
    public static partial class MenuScene
    {
        /// <summary>
        /// The abilities and weapons part: the teacher shows the way to the shop with an arrow on its
        /// button; once the shop is open, the way back with an arrow on the shop's back button; back in
        /// the lobby, the part ends and is saved.
        /// </summary>
        private static void LobbyTutorial(GameObject canvas, GameObject tutorials)
        {
            var view = NewObject(nameof(UGUITutorialCtrl), canvas.transform, true, typeof(RectTransform), typeof(UGUITutorialCtrl)).GetComponent<UGUITutorialCtrl>();
            GameObject teacher = NewObject("teacher", view.transform, false, typeof(RectTransform));
            BootScenes.Set(view, "teacherObject", teacher);
            BootScenes.Set(view, "teacherText", Label(teacher, "text"));
            GameObject arrow = Prefab("TutorialArrow", typeof(UnityEngine.UI.Text));
            arrow.GetComponent<UnityEngine.UI.Text>().text = "arrow";
            BootScenes.Set(view, "arrowPrefab", arrow);

            // The shop's panel tells the tutorial when it is shown.
            canvas.transform.Find(nameof(PanelType.ShopPanel)).gameObject.AddComponent<UITutorialEvent>().eventName = "ShopOpened";
            GameObject toShop = ArrowAnchor(canvas, "MatchGamePanel/OnShop", "shop");
            GameObject back = ArrowAnchor(canvas, "ShopPanel/OnBack", "back");

            var system = NewObject(nameof(TutorialSystemCtrl), tutorials.transform, true, typeof(TutorialEventsCtrl), typeof(TutorialSystemCtrl)).GetComponent<TutorialSystemCtrl>();
            TutorialStep first = Step(system, "toShop", Teacher("tutorial_abilities_shop", false), Arrows(toShop, true));
            TutorialStep second = Step(system, "back", Teacher("tutorial_abilities_back", false), Arrows(toShop, false), Arrows(back, true));
            var finish = NewObject("finish", system.transform, true, typeof(TutorialAction_GameState)).GetComponent<TutorialAction_GameState>();
            BootScenes.Set(finish, "finishTutorialPart", true);
            BootScenes.Set(finish, "finishTutorialType", TutorialType.TutorialAbilitiesAndWeapons);
            TutorialStep end = Step(system, "end", Teacher(null, true), Arrows(back, false), finish);
            first.transitions = new[] { Transition(second, "ShopOpened", true) };
            second.transitions = new[] { Transition(end, "ShopOpened", false) };
            end.transitions = new TutorialStep.TutorialStepTransition[0];
            system.abilitiesAndWeaponsTutorialStartStep = first;

            TutorialActionTeacher Teacher(string text, bool clear)
            {
                var action = NewObject("teacher", system.transform, true, typeof(TutorialActionTeacher)).GetComponent<TutorialActionTeacher>();
                action.Text = text;
                action.PersistentMessage = true;
                action.ForceClear = clear;
                return action;
            }

            TutorialAction_GameObjects Arrows(GameObject anchor, bool show)
            {
                var action = NewObject("arrows", system.transform, true, typeof(TutorialAction_GameObjects)).GetComponent<TutorialAction_GameObjects>();
                action.objects = new[] { new TutorialAction_GameObjects.GameObjectActions { targetGameObject = anchor, activate = show, deactivate = !show } };
                return action;
            }
        }

        /// <summary>An arrow's place on a button, off until a step shows it.</summary>
        private static GameObject ArrowAnchor(GameObject canvas, string button, string arrowId)
        {
            GameObject anchor = NewObject("arrow", canvas.transform.Find(button), false, typeof(RectTransform), typeof(NGUIArrowAnchor));
            BootScenes.Set(anchor.GetComponent<NGUIArrowAnchor>(), "arrowId", arrowId);
            return anchor;
        }

        /// <summary>A step of the tutorial, with the actions it starts with; the actions are moved under it.</summary>
        private static TutorialStep Step(TutorialSystemCtrl system, string name, params TutorialAction[] actions)
        {
            var step = NewObject(name, system.transform, true, typeof(TutorialStep)).GetComponent<TutorialStep>();
            foreach (TutorialAction action in actions)
            {
                action.transform.SetParent(step.transform, false);
                step.startActions.Add(action);
            }

            return step;
        }

        /// <summary>Goes on to the target once the event has the value.</summary>
        private static TutorialStep.TutorialStepTransition Transition(TutorialStep target, string eventName, bool value)
        {
            return new TutorialStep.TutorialStepTransition
            {
                targetStep = target,
                globalEvents = new TutorialStep.TransitionGlobalEvent[0],
                events = new[] { new TutorialStep.TransitionEvent { eventName = eventName, requiredValue = value } },
            };
        }
    }
}
