/*
 * Asset for AnimationMove2DAspect that maps gun snatch types to four-direction movement sets with
 * an idle clip and a target speed. GetMove2DAnimationsSet falls back to the default set when
 * nothing matches. Its nested set type is reused by AnimationTowerMoveAspectConfig.
 */
using Core.PlayerGuns;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
  [CreateAssetMenu(fileName = "AnimationMove2DAspect", menuName = "Configs/AspectConfigs/AnimationAspectConfigs/AnimationMove2DAspect")]
  [System.Serializable]
  public class AnimationMove2DAspectConfig : AspectConfigBase<IAnimationMoveAspect, AnimationMove2DAspect>
  {
    [SerializeField] 
    public Move2DAnimationsSet DefaultAnimationSet;

    [SerializeField]
    public Move2DAnimationsSetGunSnatchWraper[] GunAnimations;


    /// <summary>
    /// The first wrapper in array order that lists snatchType wins, and wrappers with a null type
    /// array are skipped. Example: if wrappers 0 and 2 both list a type, wrapper 0's set is
    /// returned.
    /// </summary>
    public Move2DAnimationsSet GetMove2DAnimationsSet(GunAnimationSnatchType snatchType)
    {
      foreach (var simpleAnimation in GunAnimations)
      {
        if (simpleAnimation.GunSnatchTypes != null)
        {
          foreach (var snatch in simpleAnimation.GunSnatchTypes)
          {
            if (snatch == snatchType)
            {
              return simpleAnimation.AnimationsSet;
            }
          }
        }
      }
      
      return DefaultAnimationSet;
    }
    [Space]
    // проигрывать анимацию основываясь только на реальной скорости
    public bool UseRealMovingDirection;
    
    [System.Serializable]
    public struct Move2DAnimationsSet
    {
      [SerializeField]
      public AnimationClip IdleClip;
      [SerializeField] 
      public float TargetMovementSpeed;
      [SerializeField] 
      public AnimationClip ForwardClip;
      [SerializeField] 
      public AnimationClip BackClip;
      [SerializeField] 
      public AnimationClip RightClip;
      [SerializeField] 
      public AnimationClip LeftClip;

      /// <summary>
      /// True only when all five clips are null. TargetMovementSpeed is not checked, so a set with
      /// only a speed still counts as empty.
      /// </summary>
      public bool IsEmpty()
      {
        return IdleClip == null && ForwardClip == null && BackClip == null && RightClip == null && LeftClip == null;
      }
    }

    /// <summary>
    /// Pairs a group of snatch types with one shared movement set.
    /// </summary>
    [System.Serializable]
    public struct Move2DAnimationsSetGunSnatchWraper
    {
      [SerializeField]
      public GunAnimationSnatchType[] GunSnatchTypes;
      [SerializeField]
      public Move2DAnimationsSet AnimationsSet;
    }
  }
}
