/*
 * Condition that asks MathHelper whether the caster and target lie within Delta of each other in
 * 2D, unlike RangeConditionConfig's full 3D distance.
 */
using System;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "TargetDistanceConditionConfig", menuName = "Configs/Condition/TargetDistanceConditionConfig")]
    [Serializable]
    public class TargetDistanceConditionConfig : ConditionConfig
    {
        [SerializeField] public float Delta;
        public override bool GetCondition(Core.GameLogic.GameObjects.IGameObject caster, Core.GameLogic.GameObjects.IGameObject target)
        {
            var a = caster.Position;
            var b = target.Position;
            return MathHelper.IsPointInsideDistance2D(a, b, Delta);
        }
    }
}
