/*
 * Asset that creates CollisionAspect under ICollisionAspect and adds no settings beyond those of
 * AspectConfigBase.
 */
using Core.GameLogic.Aspects.Aspects;
using Scripts.Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
  [CreateAssetMenu(fileName = "CollisionAspect", menuName = "Configs/AspectConfigs/CollisionAspectConfig/CollisionAspect")]
  [System.Serializable]
  public class CollisionAspectConfig : AspectConfigBase<ICollisionAspect, CollisionAspect>
  {
  }
}
