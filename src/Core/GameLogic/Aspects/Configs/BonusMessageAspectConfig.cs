/*
 * Asset for BonusMessageAspect that holds one string, the bonus's localization name.
 */
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
  [CreateAssetMenu(fileName = "BonusMessageAspectConfig",
    menuName = "Configs/AspectConfigs/BonusAspects/BonusMessageAspectConfig")]
  [System.Serializable]
  public class BonusMessageAspectConfig : AspectConfigBase<IBonusMessageAspect, BonusMessageAspect>
  {
    [SerializeField]
    public string LocalizationNameBonus;
  }
}
