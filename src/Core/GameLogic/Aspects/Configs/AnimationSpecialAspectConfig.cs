/*
 * Asset that creates AnimationSpecialAspect under IAnimationSpecialAspect and adds no settings of
 * its own.
 */
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
  [CreateAssetMenu(fileName = "AnimationSpecialAspect", menuName = "Configs/AspectConfigs/AnimationAspectConfigs/AnimationSpecialAspect")]
  [System.Serializable]
  public class AnimationSpecialAspectConfig : AspectConfigBase<IAnimationSpecialAspect, AnimationSpecialAspect>
  {
  }
}
