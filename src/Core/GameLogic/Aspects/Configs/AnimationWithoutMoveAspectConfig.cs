using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
  /// <summary>
  /// Animation for objects that do not move, with the same rotation settings as the tower config.
  /// </summary>
  [CreateAssetMenu(fileName = "AnimationWithoutMoveAspect",
    menuName = "Configs/AspectConfigs/AnimationAspectConfigs/AnimationWithoutMoveAspect")]
  [System.Serializable]
  public class AnimationWithoutMoveAspectConfig : AspectConfigBase<IAnimationMoveAspect, AnimationWithoutMoveAspect>
  {
    /// <summary>
    /// Необходимо для того,чтобы было можно повращать башню во время не атаки
    /// </summary>
    [SerializeField] 
    public bool RotateWhileNotShooting  = true;
    
    public Vector2 RotationAngles;
    
    public float RotationSpeed = 25;

    public bool IsAnimateVertical; 
  }
}
