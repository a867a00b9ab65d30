/*
 * Pairs IResistanceAspect with ResistanceAspect and adds no settings of its own.
 */
using Core.GameLogic.Aspects.Aspects;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "ResistanceAspect", menuName = "Configs/AspectConfigs/ResistanceAspect")]
    [System.Serializable]
    public class ResistanceAspectConfig : AspectConfigBase<IResistanceAspect, ResistanceAspect>
    {

    }
}
