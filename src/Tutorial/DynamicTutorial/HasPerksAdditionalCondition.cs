/*
 * Chooses one of two perk checks from the serialized enum. Each check passes only when the player
 * has no perks of that kind. Any enum value not handled by the switch returns false.
 */
using System;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;

namespace Tutorial.DynamicTutorial
{
    public class HasPerksAdditionalCondition : DynamicTutorialAdditionalCondition
    {
        /// <summary>
        /// Stored in the Inspector as 0 and 10, so renumbering these members would change what
        /// saved components select.
        /// </summary>
        [Serializable]
        public enum PerkConditionType
        {
            ChekEquipPerks = 0,
            ChekGunPerks = 10,
        }

        [SerializeField] private PerkConditionType conditionType;

        public override bool IsAbleEnter()
        {
            switch (conditionType)
            {
                case PerkConditionType.ChekEquipPerks:
                    return CheckEquipPerks();
                case PerkConditionType.ChekGunPerks:
                    return CheckGunPerks();
            }

            return false;
        }

        private bool CheckEquipPerks()
        {
            // A null perk array fails the check. Only an existing empty array passes, so length 0
            // gives true and length 2 gives false.
            if (EquipmentManager.CharacterPerks == null || EquipmentManager.CharacterPerks.Length != 0)
            {
                return false;
            }

            return true;
        }

        private bool CheckGunPerks()
        {
            var activePerks = 0;
            var data = UniqueItemsManager.GetUniqueGunForCharacter(EquipmentManager.SelectedCharacterId);
            // If the selected character has no unique gun id, the method logs an error and fails
            // instead of counting perks.
            if (string.IsNullOrEmpty(data.ItemId))
            {
                Core.Debug.LogError("Unique gun are null!!!");
                return false;
            }

            if (data.ActivePerks != null && data.ActivePerks.Length != 0)
            {
                foreach (var perk in data.ActivePerks)
                {
                    // A perk counts as active only if it expires strictly after server time. With
                    // three perks and one still unexpired, activePerks is 1 and the check returns
                    // false.
                    if (perk.expirationDate > PlayFabCtrl.ServerTime)
                    {
                        activePerks++;
                    }
                }
            }

            return activePerks < 1;
        }
    }
}
