/*
 * Asset for BaseBonusAspect that lists the permitted targeting groups, the skills it grants
 * together with their context, and its in-game bonus type.
 */
using Core.GameLogic.Aspects.TrapAspects;
using Core.Groups;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
  [CreateAssetMenu(fileName = "BonusAspect", menuName = "Configs/AspectConfigs/BonusAspects/BonusAspect")]
  [System.Serializable]
  public class BonusAspectConfig : AspectConfigBase<IBonusAspect, BaseBonusAspect>
  {
    [SerializeField]
    public TargetingGroupsConfig PermitedGroups;
    [SerializeField]
    public SkillsWithContext[] BonusSkills;
    [SerializeField]
    public InGameBonusType BonusType;
  }
}
