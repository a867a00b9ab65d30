/*
 * Targeting settings asset: search range, group priority table, exclusion groups and conditions,
 * search angle, raycast mode, fog-of-war check flag, team relation and auto-aim health limits. Its
 * one method defers to the team relation alone.
 */
using Core.ComplexValue;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameModes;
using Core.GameLogic.GameObjects;
using Core.Groups;
using Core.TargetingSystem;
using UnityEngine;

namespace Core.Configs.TargetingSystem
{
    [CreateAssetMenu(menuName = "Configs/Targeting/Targeting", fileName = "Targeting")]
    [System.Serializable]
    public class TargetingConfig : ScriptableObject
    {
        /// <summary>
        /// Base range 10 for new assets.
        /// </summary>
        public ComplexFloatData SearchRange = new ComplexFloatData {BaseValue = 10f};
        [Header("Targeting Group Priorities")]
        public TargetingGroupPriority[] TargetingGroupPriorities;
        public float NotFoundGroupPriority;
        [Header("Additional parameters")]
        public float LastTargetExtraCoefficient;
        /// <summary>
        /// 1.5 by default; LastTargetExtraCoefficient and NotFoundGroupPriority start at 0.
        /// </summary>
        public float CurrentTargetSearchRangeCoefficient = 1.5f;
        [Header("Excluded groups and conditions")]
        public TargetingGroupsConfig[] ExcludedTargetingGroup;
        public ConditionConfig[] TargetingExcludingConditions;
        public float TargetSearchingAngle;
        public TargetingRaycastType RaycastType;
        public bool ValidateFogOfWar = true;
        public TeamRelations TargetingTeam;

        /// <summary>
        /// Returns whatever TargetingTeam decides for owner and target; no other field of this
        /// config is checked here.
        /// </summary>
        public bool IsValidFor(IGameObject owner, IGameObject target)
        {
            if (!TargetingTeam.IsValidFor(owner, target))
            {
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Defaults for new assets: top limit 0.5, bottom limit 0.1, coefficient 0.25.
        /// </summary>
        [Header("Health coefficients parameters")]
        public float AutoAimingHealthTopLimit = 0.5f;
        public float AutoAimingHealthBottomLimit = 0.1f;
        public float AutoAimingHealthCoefficient = 0.25f;
    }
}
