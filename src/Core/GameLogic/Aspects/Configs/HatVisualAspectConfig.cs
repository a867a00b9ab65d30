/*
 * Pairs IHatVisualAspect with HatVisualAspect and adds no settings of its own.
 */
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "HatVisualAspect", menuName = "Configs/AspectConfigs/VisualAspectConfigs/HatVisualAspect")]
    [System.Serializable]
    public class HatVisualAspectConfig : AspectConfigBase<IHatVisualAspect, HatVisualAspect>
    {
    }
}
