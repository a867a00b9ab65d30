/*
 * Asset that feeds BloodVisualAspect. BloodTypesTime gives, per blood type, its delay, particle
 * choices and rotation mode. One PersonalOffsetConfig gives the base spawn point and the other
 * gives per-axis scale for the shoot direction, which Offset then multiplies.
 */
using System.Collections.Generic;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Aspects.Configs.TargetingSystem;
using UnityEngine;

namespace Core.GameLogic.Aspects.BloodVisualAspect
{
  [CreateAssetMenu(fileName = "BloodVisualAspectConfig", menuName = "Configs/AspectConfigs/VisualAspectConfigs" +
                                                                    "/BloodVisualAspectConfig")]
  [System.Serializable]
  public class BloodVisualAspectConfig : AspectConfigBase<IBloodVisualAspect, BloodVisualAspect>
  {
    [SerializeField]
    public List<BloodTypesTime> BloodTypesTime;
    
    [SerializeField]
    public PersonalOffsetConfig PersonalOffsetScalerConfig;
    
    [SerializeField]
    public PersonalOffsetConfig PersonalOffsetConfig;
    
    [SerializeField]
    public float Offset;
  }
}
