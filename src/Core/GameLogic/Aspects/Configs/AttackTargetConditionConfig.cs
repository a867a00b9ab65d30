/*
 * Condition that is true only when the target is the caster's current fire-control target. Missing
 * or destroyed objects, or a caster without an active fire-control aspect, give false.
 */
using System;
using Core.GameLogic.Aspects.FireAspects;
using Core.GameLogic.Behaviours;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
  [CreateAssetMenu(fileName = "AttackTargetConditionConfig", menuName = "Configs/Condition/AttackTargetConditionConfig")]
  [SerializeConfigInfo("Определяет, является ли текущая цель под нашей атакой")]
  [System.Serializable]
  public class AttackTargetConditionConfig : ConditionConfig
  {
    public override bool GetCondition(IGameObject caster, IGameObject target)
    {
      if (caster == null || caster.IsDestroyed || target == null || target.IsDestroyed)
      {
        return false;
      }

      var fireControlAspect = caster?.GetActiveAspect<IFireControlAspect>();
      // Compares the underlying Unity game objects rather than the references, so two different
      // wrappers for the same game object still match.
      if (fireControlAspect?.CurrentActiveTarget != null &&
          ((IMonoBehaviour) fireControlAspect.CurrentActiveTarget).gameObject == ((IMonoBehaviour) target).gameObject)
      {
        return true;
      }
      return false;
    }
  }
}
