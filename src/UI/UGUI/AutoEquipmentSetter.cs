/*
 * Fills in missing loadout data for characters and saves all of it in one batch.
 * GetAllUnequipedCharacters collects the ids that need work: owned and rotation characters with no
 * stored equipment, plus stored equipments with fewer than three abilities, no guns, or too few
 * guns, towers and reinforcements together. SaveEquipmentFullPart then builds or patches one
 * Equipment per id, padding abilities, guns, reinforcement, towers and consumables according to
 * player level, and hands the list to PlayFabEquipmentCtrl.SaveGroupOfEquipment. On the instance
 * path, SetEquipmentSetter must run before AutoFillEquipment so the stored callback and loading
 * object are passed along.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using UnityEngine;

namespace UI.UGUI
{
    public class AutoEquipmentSetter : MonoBehaviour {

        /// <summary>
        /// Set by SetEquipmentSetter and only read by AutoFillEquipment; both stay null until then,
        /// and SaveEquipmentFullPart reaches them only through null-conditional calls.
        /// </summary>
        private Action CallBack { get; set; }
        private GameObject LoadingObject { get; set; }

        /// <summary>
        /// When true, which is the default, this GameObject is destroyed right after the save is
        /// started; the save callback captures only the callback and loading object, not this
        /// component.
        /// </summary>
        [SerializeField] private bool DestroyOnFill = true;

        [UsedImplicitly]
        public void AutoFillEquipment()
        {
            SaveEquipmentFullPart(CallBack, LoadingObject);
            if (DestroyOnFill) Destroy(gameObject);
        }

        /// <summary>
        /// The loading object is shown here and hidden only inside the save callback, so it stays
        /// visible until SaveGroupOfEquipment reports back.
        /// </summary>
        public static void SaveEquipmentFullPart(Action newCall, GameObject loadingObject)
        {
            loadingObject?.SetActive(true);

            var availableCharactersForSetter = GetAllUnequipedCharacters();
            var equipments = new List<Equipment>();
            foreach(var characterId in availableCharactersForSetter)
            {
                var defaultEquipments = new Equipment();

                // Stored equipment is looked up under the key "<characterId>-equip"; when no entry
                // exists, a new Equipment is patched instead.
                var equipName = characterId + "-equip";
                if(PlayFabEquipmentCtrl.CharactersEquipments.ContainsKey(equipName))
                {
                    defaultEquipments = PlayFabEquipmentCtrl.CharactersEquipments[equipName];
                }
                if(string.IsNullOrEmpty(defaultEquipments.characterId))
                {
                    defaultEquipments.characterId = characterId;
                }

                // Fewer than three abilities rebuilds the whole array and discards the old
                // entries: the character's unique abilities come first, then one extra non-unique
                // ability, but only when the player level is above zero.
                if (defaultEquipments.abilities == null || defaultEquipments.abilities.Length < 3)
                {
                    var genAbilities = new List<string>();
                    foreach (var ability in UniqueItemsManager.UniqueAbilities(characterId))
                    {
                        genAbilities.Add(ability);
                    }
                    if (PlayFabUserInfoCtrl.currentLevel > 0)
                    {
                        // Picks a random non-unique Ability; the integer Range excludes its upper
                        // bound, so the index stays inside the array. If that pick is not owned or
                        // not unlocked, the first array entry is added instead, without checking
                        // that entry. Example: for [a, b, c] with b picked and locked, a is added.
                        var availableAbilities = UnlockableItemsManager.GameplayItems.GetAllGameplayItemWithType(GameplayItemType.Ability)
                                                    .Keys.Where(ability => !UniqueItemsManager.IsUniqueItem(ability)).ToArray();
                        var newAbility = availableAbilities[UnityEngine.Random.Range(0, availableAbilities.Length)];
                        if(UnlockableItemsManager.PlayerHasItem(newAbility)
                            && UnlockableItemsManager.FrontendStateForUnlockableItemWithId(newAbility) == UnlockableItemFrontendState.ItemUnlocked)
                        {
                            genAbilities.Add(newAbility);
                        }
                        else
                        {
                            genAbilities.Add(availableAbilities[0]);
                        }
                    }
                    defaultEquipments.abilities = genAbilities.ToArray();
                }

                // Target for guns, towers and reinforcement together: 4 from level 4 upward,
                // otherwise 2.
                var descretionCount = PlayFabUserInfoCtrl.currentLevel >= 4 ? 4 : 2;

                // Null arrays become empty ones so the Length sums below can be taken.
                if(defaultEquipments.guns == null)
                {
                    defaultEquipments.guns = new string[] { };
                }
                if (defaultEquipments.towers == null)
                {
                    defaultEquipments.towers = new string[] { };
                }
                if (defaultEquipments.reinforcement == null)
                {
                    defaultEquipments.reinforcement = new string[] { };
                }
                if (defaultEquipments.CharacterPerks == null)
                {
                    defaultEquipments.CharacterPerks = new string[] { };
                }

                // The id being processed always overwrites the record's characterId, even when the
                // stored one differed.
                defaultEquipments.characterId = characterId;

                // Patching happens only when the combined count is below the target. With target
                // 2, guns are replaced outright by GenerateGuns. With target 4, guns are
                // regenerated only when fewer than two, then a default reinforcement is added if
                // there is none, then towers are set if the total is still short. Example at level
                // 5 from all empty: two generated guns give 2, reinforcement gives 3, towers give
                // 4.
                if (defaultEquipments.reinforcement.Length + defaultEquipments.towers.Length + defaultEquipments.guns.Length < descretionCount)
                {
                    if (descretionCount == 2)
                    {
                        defaultEquipments.guns = GenerateGuns(characterId).ToArray();
                    }
                    else if (descretionCount > 2)
                    {
                        if (defaultEquipments.guns.Length < 2)
                        {
                            defaultEquipments.guns = GenerateGuns(characterId).ToArray();
                        }
                        if (defaultEquipments.reinforcement.Length + defaultEquipments.towers.Length + defaultEquipments.guns.Length < descretionCount)
                        {
                            if (defaultEquipments.reinforcement.Length < 1)
                            {
                                defaultEquipments.reinforcement = new string[] { "reinforce-support" };
                            }
                            if (defaultEquipments.reinforcement.Length + defaultEquipments.towers.Length + defaultEquipments.guns.Length < descretionCount)
                            {
                                defaultEquipments.towers = new string[] { "Type_Ground" };
                            }
                        }
                    }
                }

                if (defaultEquipments.clothes == null)
                {
                    defaultEquipments.clothes = new string[] { };
                }
                // Consumables are set only when null or empty: one item below level 2, two items
                // from level 2 upward.
                if (defaultEquipments.consumableItems == null || defaultEquipments.consumableItems.Length == 0)
                {
                    if(PlayFabUserInfoCtrl.currentLevel < 2)
                    {
                        defaultEquipments.consumableItems = new string[] { "CI-Heal" };
                    }
                    else
                    {
                        defaultEquipments.consumableItems = new string[] { "CI-Heal", "CI-Rokets" };
                    }
                    
                }

                equipments.Add(defaultEquipments);
            }
            // All patched equipments go out in a single call; the callback runs the caller's
            // action first and then hides the loading object.
            PlayFabEquipmentCtrl.SaveGroupOfEquipment(equipments, () => { newCall?.Invoke(); loadingObject?.SetActive(false); });
        }

        /// <summary>
        /// Stores the values AutoFillEquipment passes on; call it before AutoFillEquipment, or that
        /// call runs with nulls.
        /// </summary>
        public void SetEquipmentSetter(Action newAction, GameObject loadingObject)
        {
            CallBack = newAction;
            LoadingObject = loadingObject;
        }

        /// <summary>
        /// Candidate ids are the character's unique guns followed by "Gun-Sword". Each candidate
        /// yields the ItemInstanceId of the first inventory "Gun" item with a matching ItemId.
        /// Candidates not in the inventory are skipped, so the result can be shorter than the
        /// candidate list, even empty. Example: unique [G1], with only Gun-Sword owned, gives one
        /// instance id.
        /// </summary>
        private static List<string> GenerateGuns(string character)
        {
            var uniqueItems = new List<string>();
            foreach (var gun in UniqueItemsManager.UniqueGuns(character))
            {
                uniqueItems.Add(gun);
            }
            uniqueItems.Add("Gun-Sword");

            var gunCodes = new List<string>();
            foreach (var gun in uniqueItems)
            {
                foreach (var item in PlayFabInventoryCtrl.GetItemsByClass("Gun"))
                {
                    if (item.ItemId == gun)
                    {
                        gunCodes.Add(item.ItemInstanceId);
                        break;
                    }
                }
            }

            return gunCodes;
        }

        /// <summary>
        /// First pass: every owned or rotation character that no stored equipment claims by
        /// characterId is added.
        /// </summary>
        private static List<string> GetAllUnequipedCharacters()
        {
            var defaultsEquip = new List<string>();

            var availableUserCharacters = PlayFabCharacterCtrl.AvaileableCharacters;

            // Owned and rotation heroes take the same check; AddNewElement keeps each id once.
            foreach (var character in availableUserCharacters.Concat(PlayFabHeroRotationCtrl.Instance.RotationCharacters))
            {
                bool isContains = false;
                foreach (KeyValuePair<string, Equipment> currentEquip in PlayFabEquipmentCtrl.CharactersEquipments)
                {
                    if (currentEquip.Value.characterId == character)
                    {
                        isContains = true;
                        break;
                    }
                }
                if (!isContains)
                {
                    AddNewElement(defaultsEquip, character);
                }
            }

            // Second pass adds characters whose stored equipment is incomplete, using the same
            // level-based target as SaveEquipmentFullPart. The else-if chain stops at the first
            // match, and every branch adds the same id.
            foreach (KeyValuePair<string, Equipment> currentEquip in PlayFabEquipmentCtrl.CharactersEquipments)
            {
                if (currentEquip.Value.abilities.Length < 3)
                {
                    AddNewElement(defaultsEquip, currentEquip.Value.characterId);
                }
                else if (currentEquip.Value.guns.Length == 0)
                {
                    AddNewElement(defaultsEquip, currentEquip.Value.characterId);
                }
                else if (currentEquip.Value.reinforcement.Length + currentEquip.Value.towers.Length + currentEquip.Value.guns.Length <
                        (PlayFabUserInfoCtrl.currentLevel >= 4 ? 4 : 2))
                {
                    AddNewElement(defaultsEquip, currentEquip.Value.characterId);
                }
            }
            return defaultsEquip;
        }

        /// <summary>
        /// Adds the element only when it is absent, so the list stays free of duplicates; Contains
        /// is a linear scan. Callers ignore the returned list.
        /// </summary>
        private static List<string> AddNewElement(List<string> list, string element)
        {
            if (!list.Contains(element))
            {
                list.Add(element);
            }
            return list;
        }
    }
}
