/*
 * Condition that is true when the caster faces toward the target within MaxAngle degrees. A
 * missing or destroyed object, or a caster without an active face-direction aspect, gives false.
 * It mirrors TargetOnBackConditionConfig but uses the direction from the caster to the target.
 */
using System;
using Core.GameLogic.Aspects.FireAspects;
using Core.GameLogic.Behaviours;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
  [CreateAssetMenu(fileName = "TargetOnDirectionConditionConfig", menuName = "Configs/Condition/TargetOnDirectionConditionConfig")]
  [SerializeConfigInfo("Определяет, кастуем ли мы в направлении таргета")]
  [Serializable]
  public class TargetOnDirectionConditionConfig : ConditionConfig
  {
    public float MaxAngle = 40;
    public bool Is2D = true;

    public override bool GetCondition(IGameObject caster, IGameObject target)
    {
      if (caster == null || caster.IsDestroyed || target == null || target.IsDestroyed)
      {
        return false;
      }

      IFaceDirectionAspect faceDirectionAspect = caster.GetActiveAspect<IFaceDirectionAspect>();
      if (faceDirectionAspect == null)
      {
        return false;
      }

      var aimDirection = new Vector3(faceDirectionAspect.FaceDirection.x,
        faceDirectionAspect.FaceDirection.y, faceDirectionAspect.FaceDirection.z);
      var casterPosition = new Vector3(caster.Position.x, caster.Position.y, caster.Position.z);
      var targetPosition = new Vector3(target.Position.x, target.Position.y, target.Position.z);
      // Flattening drops height, so a target directly above the caster's facing line still
      // matches. Example: a target at (5,10,0) seen from the origin counts as (5,0,0).
      if (Is2D)
      {
        casterPosition.y = 0;
        targetPosition.y = 0;
        aimDirection.y = 0;
      }
      
      // Example: caster at origin facing (1,0,0) with the target at (3,0,3) gives 45 degrees,
      // which is false with the default 40 and true with MaxAngle 50. Exactly MaxAngle fails
      // because the comparison is strict.
      var targetDirection = (-casterPosition + targetPosition).normalized;
      return Vector3.Angle(aimDirection, targetDirection) < MaxAngle;
    }
  }
}
