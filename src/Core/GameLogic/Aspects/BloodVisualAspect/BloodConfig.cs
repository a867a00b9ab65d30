/*
 * Asset that describes one blood request: BloodVisualAspect.ShowBlood matches its BloodTypes value
 * against its timing list and uses SpawnParticleType to choose placement. It also carries
 * targeting groups and a condition.
 */
using Core.GameLogic.Aspects.Configs;
using Core.Groups;
using UnityEngine;

namespace Core.GameLogic.Aspects.BloodVisualAspect
{
  [CreateAssetMenu(fileName = "BloodConfig", menuName = "Configs/AspectConfigs/VisualAspectConfigs/BloodConfig")]
  [System.Serializable]
  public class BloodConfig : ScriptableObject
  {
    [SerializeField]
    public ObjectGroup[] TargetingGroup;

    [SerializeField]
    public SpawnParticleType SpawnParticleType;
    
    [SerializeField]
    public BloodTypes BloodTypes;
    
    [SerializeField]
    public ConditionConfig ConditionConfig;

  }
}
