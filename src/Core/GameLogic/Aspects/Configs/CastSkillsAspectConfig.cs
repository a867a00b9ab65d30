/*
 * Asset for CastSkillsAspect. IsAbleCastSkills starts true and GlobalCoolDownModificator starts at
 * 1, while ReloadingModificator keeps its type's default. Three flags choose whether consumables,
 * ultimates and abilities are pre-created.
 */
using Core.ComplexValue;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
  [CreateAssetMenu(fileName = "CastSkillsAspect",
    menuName = "Configs/AspectConfigs/CastSkillAspectConfigs/CastSkillsAspect")]
  [System.Serializable]
  public class CastSkillsAspectConfig : AspectConfigBase<ICastSkillsAspect, CastSkillsAspect>
  {

    [SerializeField]
    public ComplexFloatData ReloadingModificator;

    [SerializeField]
    public bool PreCreateConsumables;

    [SerializeField]
    public bool PreCreateUltimates;
    [SerializeField]
    public bool PreCreateAbilities;

    [SerializeField]
    public ComplexBoolData IsAbleCastSkills = new ComplexBoolData{BaseValue = true};
    
    [SerializeField]
    public ComplexFloatData GlobalCoolDownModificator = new ComplexFloatData{BaseValue = 1};
  }
}
