/*
 * Keeps running totals of damage and healing per object group. The dictionaries are created in
 * AllAspectsStarted, so the Set methods need that to have run first, and Release empties them.
 * Each call adds the full amount to every group in the list. For example, damage 10 with groups A
 * and B, given twice, leaves A at 20 and B at 20. An empty list changes nothing.
 */
using Core.GameLogic.Aspects;
using Core.Groups;
using System.Collections.Generic;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    public class StatisticCollectAspect : BaseAspect, IStatisticCollectAspect
    {
        public StatisticCollectAspectConfig Config => GetConfig<StatisticCollectAspectConfig>();

        public Dictionary<ObjectGroup, float> DamageByGroups { get; private set; }
        public Dictionary<ObjectGroup, float> HealingByGroups { get; private set; }

        public override void AllAspectsStarted()
        {
            DamageByGroups = new Dictionary<ObjectGroup, float>();
            HealingByGroups = new Dictionary<ObjectGroup, float>();
        }

        public void SetDamageStatictic(float damage, List<ObjectGroup> objectGroup)
        {
            foreach (var g in objectGroup)
            {
                // The first amount for a group becomes a new entry; later amounts accumulate onto
                // it.
                if (DamageByGroups.ContainsKey(g))
                {
                    DamageByGroups[g] += damage;
                }
                else
                {
                    DamageByGroups.Add(g, damage);
                }
            }
        }

        public void SetHealingStatistic(float heal, List<ObjectGroup> objectGroup)
        {
            foreach (var g in objectGroup)
            {
                if (HealingByGroups.ContainsKey(g))
                {
                    HealingByGroups[g] += heal;
                }
                else
                {
                    HealingByGroups.Add(g, heal);
                }
            }
        }

        public override void Release()
        {
            DamageByGroups.Clear();
            HealingByGroups.Clear();
        }
    }
}
