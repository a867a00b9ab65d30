/*
 * Condition that holds when the target is among the objects the caster's collision aspect
 * currently reports, matched by UserId rather than by reference.
 */
using System.Linq;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [System.Serializable]
    [SerializeConfigInfo("проверяем расстояние от кастера до таргета")]
    [CreateAssetMenu(fileName = "CrossingCollisionConditionConfig", menuName = "Configs/Condition/CrossingCollisionConditionConfig")]
    public class CrossingCollisionConditionConfig : ConditionConfig
    {
        public override bool GetCondition(IGameObject caster, IGameObject target)
        {
            // A null caster, or one without an active collision aspect, fails the condition
            // instead of throwing.
            ICollisionAspect casterCollision = caster != null ? caster.GetActiveAspect<ICollisionAspect>() : null;
            if (casterCollision == null)
                return false;
            return casterCollision.GetGameObjectsEnumerable().Any(obj => obj.UserId.Equals(target.UserId));
        }
    }
}
