/*
 * Pairs ISkillVisualAspect with SkillVisualAspect and adds no settings of its own.
 */
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "SkillVisualAspect", menuName = "Configs/AspectConfigs/VisualAspectConfigs/SkillVisualAspect", order = 1)]
    [System.Serializable]
    public class SkillVisualAspectConfig : AspectConfigBase<ISkillVisualAspect, SkillVisualAspect>
    {
        
    }
}
