/*
 * Asset for AnimationTowerMoveAspect that reuses the 2D movement set type as a single default set.
 * It adds a RotationAngles pair, a rotation speed defaulting to 25 and a vertical-animation flag.
 */
using Core.PlayerGuns;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
  [CreateAssetMenu(fileName = "AnimationTowerMoveAspect",
    menuName = "Configs/AspectConfigs/AnimationAspectConfigs/AnimationTowerMoveAspect")]
  [System.Serializable]
  public class AnimationTowerMoveAspectConfig : AspectConfigBase<IAnimationMoveAspect, AnimationTowerMoveAspect>
  {
    [SerializeField]
    public AnimationMove2DAspectConfig.Move2DAnimationsSet DefaultAnimationSet;

    /// <summary>
    /// Необходимо для того,чтобы было можно повращать башню во время не атаки
    /// </summary>
    [SerializeField] 
    public bool RotateWhileNotShooting = true;
    
    public Vector2 RotationAngles;
    
    public float RotationSpeed = 25;

    public bool IsAnimateVertical; 
  }
}
