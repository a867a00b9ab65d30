/*
 * Damage sharing rule that scales a damage value by Damage when every group of the owner is listed
 * in Groups.
 */
using System.Linq;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Groups
{
    [CreateAssetMenu(menuName = "Configs/LayerConfigs/DamageGroupsConfig", fileName = "DamageGroupsConfig")]
    [System.Serializable]
    public class DamageGroupsConfig : DamageSharingConfig
    {
        public ObjectGroup[] Groups;
        public float Damage;

        public override void Use(ContextFloatValue damageContext, IGameObject owner)
        {
            // Owner must implement IGroupHolder or the cast throws. Example: owner {A, B} with
            // Groups {A, B, C} is scaled, {A, D} is not, and an owner with no groups is always
            // scaled since 0 equals 0.
            var ownerGroups = ((IGroupHolder)owner).GetGroups;
            var count = 0;
            foreach (var group in ownerGroups)
            {
                if (Groups.Contains(group))
                {
                    count++;
                }
            }

            if (count == ownerGroups.Count)
            {
                damageContext.SetValue(damageContext.Value * Damage);
            }
        }
    }
}
