/*
 * Rebuilds a unit's battle action bar. The first overload reads the current skills, ultimate and
 * consumables from the unit's equipment aspect and hands them to the second overload. That
 * overload destroys every button it created before, then asks the battle manager's button factory
 * for new ones. Each new button is parented to a fixed holder by index, and the holder's slot
 * element is registered with the slots manager under the config's PlayFab id. The list of created
 * buttons is what lets the next rebuild remove the previous ones.
 */
using Assets.Scripts.UI.Patterns;
using Core;
using Core.GameLogic.Aspects;
using Core.GameLogic.GameObjects;
using Core.UI.SlotsElements;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.UI.Abilities
{
    public class UIAbilityController : MonoBehaviour
    {
        [SerializeField] private RectTransform[] abilitiesHolder;
        [SerializeField] private RectTransform ultimateAbility;
        [SerializeField] private RectTransform[] consumableItemHolders;
        
        private readonly List<UIAbilityButton> createdButtons = new List<UIAbilityButton>();
        private Models.KeyCodesInfo keyCodesInfo;

        public void SetKeyCodesInfo(Models.KeyCodesInfo keyCodesInfo)
            {
            this.keyCodesInfo = keyCodesInfo;
        }

        public void RecreateAbilityButtons(IGameObject unitObject)
        {
            // A unit without an equipment aspect yields three null collections, so the rebuild
            // only clears the old buttons.
            var equpmentAspect = unitObject?.GetActiveAspect<IEquipmentAspect>();
            SkillConfig[] skills = null;
            SkillConfig ultimateObj = null;
            SkillConfig[] consumables = null;

            if (equpmentAspect != null)
            {
                skills = equpmentAspect.GetCurrentSkill();
                ultimateObj = equpmentAspect.GetUltimate();
                consumables = equpmentAspect.GetConsumables();
            }

            RecreateAbilityButtons(unitObject, skills, ultimateObj, consumables);
        }

        public void RecreateAbilityButtons(IGameObject unitObject, SkillConfig[] skills, SkillConfig ultimateObj,
            SkillConfig[] consumables)
        {
            // Clearing runs before the null check, so passing a null unit empties the bar.
            Clear();

            if (unitObject == null)
                return;

            if (skills != null)
            {
                for (int i = 0; i < skills.Length; i++)
                {
                    // Null entries and entries past the last holder are logged and skipped, which
                    // leaves that index without a button.
                    if (skills[i] == null)
                    {
                        Core.Debug.LogErrorUI($"Find null skill in equpment aspect. User: {unitObject.UserId}");
                    }
                    else if (abilitiesHolder.Length <= i)
                    {
                        Core.Debug.LogErrorUI($"UIAbilityController: You need more ability holders!");
                    }
                    else
                    {
                        var ability = SingletonMonobehaviour<Common.UIBattleManager>.Instance.ButtonFactory.GetAbilityButton(skills[i], unitObject);
                        createdButtons.Add(ability);

                        // Passing false keeps the button's local layout rather than its world
                        // position, so it sits inside the holder as authored.
                        ability.transform.SetParent(abilitiesHolder[i], false);

                        SlotButtonElement slotElem = abilitiesHolder[i].gameObject.GetComponent<Core.UI.SlotsElements.SlotButtonElement>();
                        Client.UiManager.SlotsElementsManager.SetButtonSlotByType(slotElem, Core.UI.SlotsElements.SlotsButtonsType.Abilities, skills[i].playFabId);
                    }
                }

                // Holders are shown by count, not by success. With three skills and five holders,
                // holders 0 to 2 are active even if one entry was null, and holders 3 and 4 are
                // hidden. When skills is null the holders keep their current visibility.
                for (int i = 0; i < abilitiesHolder.Length; i++)
                {
                    abilitiesHolder[i].gameObject.SetActive(i < skills.Length);
                }
            }

            var ultimatePlayFabId = ultimateObj == null ? null : ultimateObj.playFabId;
            if (!string.IsNullOrEmpty(ultimatePlayFabId))
            {
                // The ultimate's config is fetched again from the configs container by its id, and
                // the factory receives the fetched config.
                var ultimateConfg = Core.SharedSingletons.ConfigsContainer.GetConfig<SkillConfig>(ultimatePlayFabId);
                var ultimate = SingletonMonobehaviour<Common.UIBattleManager>.Instance.ButtonFactory.GetUltimateButton(ultimateConfg, unitObject);
                createdButtons.Add(ultimate);

                ultimate.transform.SetParent(ultimateAbility, false);

                // The ultimate holder is named after the id before it is registered; this method
                // never toggles its active state.
                SlotButtonElement slotElem = ultimateAbility.GetComponent<SlotButtonElement>();
                slotElem.SetElementName(ultimatePlayFabId);
                Client.UiManager.SlotsElementsManager.SetUltimateButton(slotElem);
            }

            if (consumables != null)
            {
                for (int i = 0; i < consumables.Length; i++)
                {
                    if (consumables[i] == null)
                    {
                        // Unlike a null skill, a null consumable is logged as plain information
                        // rather than as an error.
                        Core.Debug.LogUI($"consumables[i] null");
                    }
                    else if (consumableItemHolders.Length <= i)
                    {
                        Core.Debug.LogErrorUI($"UIAbilityController: You need more consumable holders!");
                    }
                    else
                    {
                        var consumable = SingletonMonobehaviour<Common.UIBattleManager>.Instance.ButtonFactory.GetConsumableItemButton(consumables[i], unitObject);
                        createdButtons.Add(consumable);

                        consumable.transform.SetParent(consumableItemHolders[i], false);

                        SlotButtonElement slotElem = consumableItemHolders[i].GetComponent<SlotButtonElement>();
                        Client.UiManager.SlotsElementsManager.SetButtonSlotByType(slotElem, Core.UI.SlotsElements.SlotsButtonsType.Consumables,
                            consumables[i].playFabId);
                    }
                }
            }
        }

        private void Clear()
        {
            if(createdButtons != null && createdButtons.Count > 0)
            {
                // Unity's Destroy removes the objects at the end of the frame, so the old buttons
                // still exist for the rest of the current frame.
                foreach (var ability in createdButtons)
                    Destroy(ability.gameObject);

                createdButtons.Clear();
            }
        }
    }
}
