// The start's copy of the "menu" scene, its tutorial of steps: the teacher's cloud and the arrows
// (UGUITutorialCtrl), the tutorial's events and the steps of the lobby's parts, and the combat part's window.
using ClientSideTutorials.Scripts.Tutorial.Actions;
using SolleTia.CharacterUpgrades.UI;
using Tutorial.UGUI;
using UI.UGUI;
using UnityEngine;

namespace Player
{
    public static partial class MenuScene
    {
        /// <summary>
        /// The lobby's parts after the combat part, each in one plain form: the teacher shows the way to the button that
        /// the part is about with an arrow on it; once its window is open, the way back with an arrow on the window's
        /// back button; back in the lobby, the part ends and is saved. The abilities and weapons part leads to the shop,
        /// the towers and reinforcements part to the loadout's towers and reinforcements, the hero upgrade part to the
        /// hero upgrades window.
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

            var system = NewObject(nameof(TutorialSystemCtrl), tutorials.transform, true, typeof(TutorialEventsCtrl), typeof(TutorialSystemCtrl)).GetComponent<TutorialSystemCtrl>();
            system.abilitiesAndWeaponsTutorialStartStep = Part(TutorialType.TutorialAbilitiesAndWeapons, "abilities", "shop", "MatchGamePanel/OnShop", nameof(PanelType.ShopPanel), "ShopPanel/OnBack");
            // These parts' first step is set without its start, so it only leads on to the teacher.
            system.towersAndReinforcementsTutorialStartStep = Wait(Part(TutorialType.TutorialReinforcementsAndTowers, "towers", "equipment", "MatchGamePanel/OnEquipmentToCommonSlots", "CharacterEquipmentPanel/equipmentListPanel", "CharacterEquipmentPanel/ClickBack"));
            system.characterUpgradeTutorialStartStep = Wait(Part(TutorialType.TutorialCharacterUpgrade, "upgrade", "heroes", "MatchGamePanel/ShowUpgradesPanel", nameof(CharacterUpgradeBlock), "CharacterUpgradeBlock/CloseWindow"));

            // The combat part's window is awake over the lobby, after the tutorial's view: it offers the part, and presses its OK by itself after its time.
            var combat = canvas.transform.Find(nameof(StartDeathMatchForestTutorialWindow)).GetComponent<StartDeathMatchForestTutorialWindow>();
            BootScenes.Set(combat, "launchProcessTutorial", true);
            BootScenes.Set(combat, "initAutoStart", true);
            combat.transform.SetAsLastSibling();
            combat.gameObject.SetActive(true);

            TutorialStep Part(TutorialType type, string name, string to, string button, string window, string back)
            {
                // The part's window tells the tutorial when it is shown.
                string opened = name + "Opened";
                canvas.transform.Find(window).gameObject.AddComponent<UITutorialEvent>().eventName = opened;
                GameObject toWindow = ArrowAnchor(canvas, button, name);
                GameObject toBack = ArrowAnchor(canvas, back, name + "Back");
                TutorialStep first = Step(system, name, Teacher("tutorial_" + name + "_" + to), Arrows(toWindow, true));
                TutorialStep second = Step(system, name + "Back", Teacher("tutorial_" + name + "_back"), Arrows(toWindow, false), Arrows(toBack, true));
                var finish = NewObject("finish", system.transform, true, typeof(TutorialAction_GameState)).GetComponent<TutorialAction_GameState>();
                BootScenes.Set(finish, "finishTutorialPart", true);
                BootScenes.Set(finish, "finishTutorialType", type);
                TutorialStep end = Step(system, name + "End", Teacher(null), Arrows(toBack, false), finish);
                first.transitions = new[] { Transition(second, opened, true) };
                second.transitions = new[] { Transition(end, opened, false) };
                end.transitions = new TutorialStep.TutorialStepTransition[0];
                return first;
            }

            TutorialStep Wait(TutorialStep next)
            {
                TutorialStep wait = Step(system, next.name + "Wait");
                wait.transitions = new[] { new TutorialStep.TutorialStepTransition { targetStep = next, globalEvents = new TutorialStep.TransitionGlobalEvent[0], events = new TutorialStep.TransitionEvent[0] } };
                return wait;
            }

            TutorialActionTeacher Teacher(string text)
            {
                var action = NewObject("teacher", system.transform, true, typeof(TutorialActionTeacher)).GetComponent<TutorialActionTeacher>();
                action.Text = text;
                action.PersistentMessage = true;
                action.ForceClear = text == null;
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
