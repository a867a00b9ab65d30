/*
 * Asset for AnimationAttackAspect that maps gun snatch types to attack animation sets and falls
 * back to a default set. Each wrapper pairs an array of snatch types with one set, so several
 * snatch types can share a set.
 */
using Core.PlayerGuns;
using Core.Visual.Animations;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
  [CreateAssetMenu(fileName = "AnimationAtackAspect",
    menuName = "Configs/AspectConfigs/AnimationAspectConfigs/AnimationAtackAspect")]
  [System.Serializable]
  public class AnimationAttackAspectConfig : AspectConfigBase<IAnimationAttackAspect, AnimationAttackAspect>
  {
    [SerializeField]
    protected AttackAnimationsSet DefaultAttackAnimationSet;
    [SerializeField]
    protected SimpleAnimationsGunSnatchWraper[] GunAnimations;

    /// <summary>
    /// Linear search in which the first wrapper in array order that lists snatchType wins, so a
    /// type listed twice resolves to the earlier wrapper. Wrappers with a null type array are
    /// skipped, and when nothing matches the default set is returned.
    /// </summary>
    public AttackAnimationsSet GetAnimationsSet(GunAnimationSnatchType snatchType)
    {
      foreach (var simpleAnimation in GunAnimations)
      {
        if (simpleAnimation.GunSnatchTypes != null)
        {
          foreach (var snatch in simpleAnimation.GunSnatchTypes)
          {
            if (snatch == snatchType)
            {
              return simpleAnimation.AttackSet;
            }
          }
        }
      }

      return DefaultAttackAnimationSet;
    }
    
    [System.Serializable]
    public struct SimpleAnimationsGunSnatchWraper
    {
      [SerializeField]
      public GunAnimationSnatchType[] GunSnatchTypes;
      [SerializeField]
      public AttackAnimationsSet AttackSet;
    }
  }
}
