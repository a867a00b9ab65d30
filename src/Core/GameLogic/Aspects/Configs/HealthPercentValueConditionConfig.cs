/*
 * Passes when the target's health percent satisfies the configured comparison. A null target, or
 * one without an active health aspect, fails.
 */
using Core.GameLogic.GameObjects;
using UnityEngine;
using UnityEngine.Serialization;

namespace Core.GameLogic.Aspects.Configs
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "HealthPercentValueConditionConfig", menuName = "Configs/Condition/HealthPercentValueConditionConfig")]
    public class HealthPercentValueConditionConfig : ConditionConfig
    {
        [SerializeField]
        public ComparisonFloat ComparisonPercentHealth;
        
        public override bool GetCondition(IGameObject owner, IGameObject target)
        {
            IHealthAspect targetHealth = target != null ? target.GetActiveAspect<IHealthAspect>() : null;
            // Short-circuiting keeps Compare from being called when there is no health aspect. The
            // owner plays no part.
            return targetHealth != null && ComparisonPercentHealth.Compare(targetHealth.HealthPercent);
        }
    }
}
