/*
 * Passes when the target's CurrentHealth satisfies ComparisonHealth. A null target, or one lacking
 * an active health aspect, fails without calling Compare.
 */
using Core.GameLogic.GameObjects;
using UnityEngine;
using UnityEngine.Serialization;

namespace Core.GameLogic.Aspects.Configs
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "HealthValueConditionConfig", menuName = "Configs/Condition/HealthValueConditionConfig")]
    public class HealthValueConditionConfig : ConditionConfig
    {
        [SerializeField]
        public ComparisonFloat ComparisonHealth;

        /// <summary>
        /// The owner argument plays no part in the result.
        /// </summary>
        public override bool GetCondition(IGameObject owner, IGameObject target)
        {
            IHealthAspect targetHealth = target != null ? target.GetActiveAspect<IHealthAspect>() : null;
            return targetHealth != null && ComparisonHealth.Compare(targetHealth.CurrentHealth);
        }
    }
}
