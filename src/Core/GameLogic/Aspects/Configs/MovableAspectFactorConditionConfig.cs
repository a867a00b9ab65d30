/*
 * Condition that compares the target's movable-aspect Factor against the configured
 * ComparisonFloat.
 */
using System;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "MovableAspectFactorConditionConfig", menuName = "Configs/Condition/MovableAspectFactorConditionConfig")]
    [Serializable]
    public class MovableAspectFactorConditionConfig : ConditionConfig
    {
        [SerializeField] public ComparisonFloat ComparisonFactor;

        /// <summary>
        /// The caster is ignored. A target with no active IMovableAspect returns false instead of
        /// being compared.
        /// </summary>
        public override bool GetCondition(Core.GameLogic.GameObjects.IGameObject caster, Core.GameLogic.GameObjects.IGameObject target)
        {
            var targetMovableAspectFactor = target.GetActiveAspect<IMovableAspect>();
 
            if (targetMovableAspectFactor == null)
                return false;
 
            return ComparisonFactor.Compare(targetMovableAspectFactor.Factor);
        }
    }
}
