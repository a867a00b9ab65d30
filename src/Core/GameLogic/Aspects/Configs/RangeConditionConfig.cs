/*
 * Condition that passes while the caster and the target are no farther apart than MaxRange.
 */
using System;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    /// <summary>
    /// Конфиг для проверки расстояния между кастером и таргетом
    /// </summary>
    [CreateAssetMenu(fileName = "RangeConditionConfig", menuName = "Configs/Condition/RangeConditionConfig")]
    [SerializeConfigInfo("проверяем расстояние от кастера до таргета")]
    [Serializable]
    public class RangeConditionConfig : ConditionConfig
    {
        [SerializeFieldName("MinRange", "максимальное расстояние")]
        [SerializeField] public float MaxRange;

        /// <summary>
        /// Uses full 3D Vector3.Distance, so height counts, and a distance exactly equal to
        /// MaxRange passes. For example, (0,0,0) and (3,4,0) are 5 apart: true for MaxRange 5,
        /// false for 4.9.
        /// </summary>
        public override bool GetCondition(Core.GameLogic.GameObjects.IGameObject caster, Core.GameLogic.GameObjects.IGameObject target)
        {
            var a = caster.Position;
            var b = target.Position;
            if (Vector3.Distance(a, b) > MaxRange)
                return false;

            return true;
        }
    }
}
