/*
 * Asset for CastSkillOnDeathAspect with two SkillsWithContext lists, named as cast by the killer
 * and as cast by the object itself.
 */
using Core.GameLogic.Aspects.Aspects;
using Core.GameLogic.Aspects.TrapAspects;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
  [CreateAssetMenu(fileName = "CastSkillOnDeath",
    menuName = "Configs/AspectConfigs/CastSkillOnDeath/CastSkillOnDeath")]
  [System.Serializable]
  public class CastSkillOnDeathConfig : AspectConfigBase<ICastSkillOnDeathAspect, CastSkillOnDeathAspect>
  {
    [SerializeField]
    public SkillsWithContext[] SkillsCastedByKiller;
    
    [SerializeField]
    public SkillsWithContext[] SkillsCastedBySelf;
  }
}
