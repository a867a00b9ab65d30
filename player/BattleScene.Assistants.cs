// The start's copy of the "battle" scene, its in-game tutorial: the battle UI's tutorial pop-ups, the
// hint that the battle shows to new players, and the in-game assistants with their hints.
using System;
using System.Linq;
using Assets.Scripts.UI.Abilities;
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.PlayerControll;
using Core.AI;
using Core.GameLogic.AI;
using Core.Matchmaking;
using InGameTutorialsAssistants;
using InGameTutorialsAssistants.AbilityAssistants;
using InGameTutorialsAssistants.SticksAssistants;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class BattleScene
    {
        /// <summary>
        /// The death match's tutorial pop-ups, for players up to level 3, one after another, each closed by its button;
        /// and the move stick's hint, shown to players up to level 3 while no pop-up is shown, like the sticks' assistants
        /// under it; the assistants' hub with the reminder to use the abilities.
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

            // The assistants' hub, which ranks the heroes' abilities as attacks in the order the catalog lists them, and
            // the reminder to use them.
            var controller = NewObject("assistants", battleUi.transform, typeof(RectTransform), typeof(InGameAssistantsController)).GetComponent<InGameAssistantsController>();
            var skills = ScriptableObject.CreateInstance<ConfigOfSkillsWithTypes>();
            skills.SkillConfigWithTypes = new[] { new SkillConfigWithType { StateLogic = StateLogic.Attack, SkillsWithTypes = new[]
            {
                new SkillsWithTypes { SkillType = SkillType.Attack, SkillsWithPriorities = Skills.Where(skill => skill.GetType() == typeof(Core.GameLogic.GameObjects.SkillConfig)).Select(skill => new SkillsWithPriorities { SkillConfig = skill }).ToArray() },
            } } };
            BootScenes.Set(controller, "configOfSkills", skills);
            GameObject useAbilities = NewObject("useAbilities", controller.transform, typeof(RectTransform), typeof(UseAbilitiesAssistant));
            BootScenes.Set(useAbilities.GetComponent<UseAbilitiesAssistant>(), "reminderObject", Hint(useAbilities.transform, "tutorial_hint_use_abilities"));

            AbilityHints(battleUi.GetComponent<UIBattleManager>().ButtonFactory);

            // Each joystick's assistant, with the hints for new players: the move stick's while the unit stands, the attack
            // stick's (and its cloud) at an enemy.
            foreach ((string joystick, Type assistant, string text) in new[]
            {
                ("movementJoystick", typeof(MoveStickTutorialAssistant), "tutorial_hint_move_target"), ("attackJoystick", typeof(AttackStickTutorialAssistant), "tutorial_hint_fire_target"),
            })
            {
                var stick = (Joystick)BootScenes.FindField(typeof(UIBattleManager), joystick).GetValue(battleUi.GetComponent<UIBattleManager>());
                Transform hints = stick.transform.Find("hint") ?? NewObject("hint", stick.transform, typeof(RectTransform), typeof(AssistantToSpecificLevel)).transform;
                GameObject go = NewObject("stickAssistant", hints, typeof(RectTransform), typeof(InGameStickTutorialAssistant), assistant);
                BootScenes.Set(go.GetComponent<InGameStickTutorialAssistant>(), "joystick", stick);
                BootScenes.Set(go.GetComponent<InGameStickTutorialAssistant>(), "sticksAssistantShared", go.GetComponent(assistant));
                BootScenes.Set(go.GetComponent(assistant), "targetObject", Hint(go.transform, text));
                if (assistant == typeof(AttackStickTutorialAssistant))
                {
                    BootScenes.Set(go.GetComponent(assistant), "fireCloudObject", Hint(go.transform, "tutorial_cloud_fire"));
                }
            }
        }

        /// <summary>
        /// The hints of the ability buttons and of the ultimate's, which their assistants show; the ultimate's assistant
        /// knows its button; the consumable button's assistant of each of the title's consumables (heals), which hints at
        /// it while the unit's health is low.
        /// </summary>
        private static void AbilityHints(UIButtonFactory factory)
        {
            var consumable = (UIConsumableItemButton)BootScenes.FindField(typeof(UIButtonFactory), "consumableItemPrefab").GetValue(factory);
            BootScenes.Set(consumable, "consumablesLogic", Skills.OfType<Core.GameLogic.Configures.SkillConsumableConfig>().Select(config =>
            {
                var logic = NewObject(config.PlayFabId, consumable.transform, typeof(RectTransform), typeof(DefendConsumablesAssistantLogic)).GetComponent<DefendConsumablesAssistantLogic>();
                BootScenes.Set(logic, "reminderObject", Hint(logic.transform, "tutorial_hint_heal"));
                return new SkillConfigWithAssistantLogic { Config = config, AbilitiesTutorialLogic = logic };
            }).ToArray());

            object button = BootScenes.FindField(typeof(UIButtonFactory), "abilityPrefab").GetValue(factory);
            var ultimate = (UIUltimateButton)BootScenes.FindField(typeof(UIButtonFactory), "ultimatePrefab").GetValue(factory);
            object ultimateLogic = BootScenes.FindField(typeof(UIUltimateButton), "ultimateAssistantLogic").GetValue(ultimate);
            BootScenes.Set(ultimateLogic, "ultButton", ultimate);
            foreach ((object logic, string text) in new[] { (BootScenes.FindField(typeof(UIAbilityButton), "assistantLogic").GetValue(button), "tutorial_hint_ability"), (ultimateLogic, "tutorial_hint_ultimate") })
            {
                var reminder = (GameObject)BootScenes.FindField(typeof(AbilitiesAssistantSharedLogic), "reminderObject").GetValue(logic);
                reminder.AddComponent<Text>().text = text;
                reminder.SetActive(false);
            }
        }

        /// <summary>A hint's text, hidden until its assistant shows it.</summary>
        private static GameObject Hint(Transform parent, string text)
        {
            GameObject hint = NewObject(text, parent, typeof(RectTransform), typeof(Text));
            hint.GetComponent<Text>().text = text;
            hint.SetActive(false);
            return hint;
        }
    }
}
