/*
 * Condition that is true when the target stands behind the caster. It compares the caster's face
 * direction with the direction from the target to the caster. A missing or destroyed object, or a
 * caster without an active face-direction aspect, gives false.
 */
using System;
using Core.GameLogic.Aspects.FireAspects;
using Core.GameLogic.Behaviours;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
  [CreateAssetMenu(fileName = "TargetOnBackConditionConfig", menuName = "Configs/Condition/TargetOnBackConditionConfig")]
  [SerializeConfigInfo("Проверяет цель за спиной")]
  [System.Serializable]
  public class TargetOnBackConditionConfig : ConditionConfig
  {
    public float MaxAngle = 40;
    public bool Is2D = true;

    public override bool GetCondition(IGameObject caster, IGameObject target)
    {
      if (caster == null || caster.IsDestroyed || target == null || target.IsDestroyed)
      {
        return false;
      }

      IFaceDirectionAspect faceDirectionAspect = caster?.GetActiveAspect<IFaceDirectionAspect>();
      if (faceDirectionAspect == null)
      {
        return false;
      }

      var aimDirection = new Vector3(faceDirectionAspect.FaceDirection.x,
        faceDirectionAspect.FaceDirection.y, faceDirectionAspect.FaceDirection.z);
      var casterPosition = new Vector3(caster.Position.x, caster.Position.y, caster.Position.z);
      var targetPosition = new Vector3(target.Position.x, target.Position.y, target.Position.z);
      // With Is2D, height is dropped from both positions and from the facing, so only the
      // horizontal angle counts.
      if (Is2D)
      {
        casterPosition.y = 0;
        targetPosition.y = 0;
        aimDirection.y = 0;
      }
      
      // The direction points from the target toward the caster, so a small angle means the caster
      // faces away from the target. Example: caster at origin facing (0,0,1) with the target at
      // (0,0,-5) gives 0 degrees, which is true; a target at (0,0,5) gives 180 degrees, which is
      // false. The comparison is strict, so exactly MaxAngle fails.
      var targetDirection = (casterPosition - targetPosition).normalized;
      return Vector3.Angle(aimDirection, targetDirection) < MaxAngle;
    }
  }
}
