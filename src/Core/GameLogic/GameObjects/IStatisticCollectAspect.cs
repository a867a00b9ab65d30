/*
 * Declares an aspect that records damage and healing amounts against object groups and exposes
 * per-group values as dictionaries.
 */
using System.Collections.Generic;
using Core.GameLogic.Aspects;
using Core.Groups;

namespace Core.GameLogic.GameObjects
{
    public interface IStatisticCollectAspect : Aspects.IAspect, IReleasable
    {
        void SetDamageStatictic(float damage, List<ObjectGroup> objectGroup);
        void SetHealingStatistic(float heal, List<ObjectGroup> objectGroup);
        
        Dictionary<ObjectGroup, float> DamageByGroups { get; }
        Dictionary<ObjectGroup, float> HealingByGroups { get; }
    }
}
