/*
 * Asset for AnimationMove1DAspect that holds one default set: idle and movement clips, a movement
 * speed modifier and the VelocitySpeed and AnimationSpeed pairs. It has no per-gun lookup.
 */
using System;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
  [CreateAssetMenu(fileName = "AnimationMove1DAspect",
    menuName = "Configs/AspectConfigs/AnimationAspectConfigs/AnimationMove1DAspect")]
  [System.Serializable]
  public class AnimationMove1DAspectConfig : AspectConfigBase<IAnimationMoveAspect, AnimationMove1DAspect>
  {
    [SerializeField]
    public AnimationSet1D DefaultAnimationSet;

    [System.Serializable]
    public struct AnimationSet1D
    {
      [SerializeField]
      public AnimationClip IdleClip;
      [SerializeField]
      public float MovementSpeedModificator;
      [SerializeField]
      public AnimationClip MovementClip;
      [SerializeField]
      public Vector2 VelocitySpeed;
      [SerializeField]
      public Vector2 AnimationSpeed;
    }
  }
}
