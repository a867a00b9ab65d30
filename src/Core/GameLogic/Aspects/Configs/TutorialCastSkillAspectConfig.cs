/*
 * Asset that creates TutorialCastSkillAspect under the ICastSkillsAspect interface and adds no
 * settings beyond those of AspectConfigBase.
 */
using ClientSideTutorials.Aspects;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
  [CreateAssetMenu(fileName = "TutorialCastSkillAspectConfig",
    menuName = "Configs/AspectConfigs/CastSkillAspectConfigs/TutorialCastSkillAspectConfig")]
  [System.Serializable]
  public class TutorialCastSkillAspectConfig : AspectConfigBase<ICastSkillsAspect, TutorialCastSkillAspect>
  {
  }
}
