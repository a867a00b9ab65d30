/*
 * Filters a target by group membership. It passes when the target belongs to at least one include
 * group, if that list is set, and to none of the exclude groups, if that list is set. The caster
 * is not examined, and with neither list assigned every target passes, even a null one.
 */
using Core.Groups;
using Core.GameLogic.GameObjects;
using UnityEngine;
using UnityEngine.Serialization;

namespace Core.GameLogic.Aspects.Configs
{
    [System.Serializable]
    [SerializeConfigInfo("Проверяет соответсвие некоторым группам для Target-а")]
    [CreateAssetMenu(fileName = "GroupsConditionConfig", menuName = "Configs/Condition/GroupsConditionConfig")]
    public class GroupsConditionConfig : ConditionConfig
    {
        [SerializeField]
        [SerializeFieldName("Include Groups", "Фильтр(список) групп которые надо учитывать. Для Target-а!\nЕсли нужно для caster-а, то пинайте программистов")]
        public TargetingGroupsConfig IncludeGroups;
        [SerializeFieldName("Exclude Groups", "Фильтр(список) групп которые надо исключать. Для Target-а!\nЕсли нужно для caster-а, то пинайте программистов")]
        [SerializeField]
        public TargetingGroupsConfig ExcludeGroups;

        public override bool GetCondition(IGameObject caster, IGameObject target)
        {
            if (IncludeGroups != null || ExcludeGroups != null)
            {
                // Example: with include set, exclude unset and a null target, HasGroup returns
                // false, so the condition fails. With only exclude set, a null target passes,
                // because HasGroup returns false there too.
                if (IncludeGroups != null && !HasGroup(IncludeGroups, target))
                    return false;

                if (ExcludeGroups != null && HasGroup(ExcludeGroups, target))
                    return false;

            }
            return true;
        }

        private bool HasGroup(TargetingGroupsConfig targetingGroups, IGameObject obj)
        {
            if (targetingGroups == null)
                return true;
            if (obj == null)
                return false;
            return targetingGroups.ContainsAny(obj.GetGroups);
        }
    }
}
