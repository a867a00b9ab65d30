/*
 * Editor-creatable asset that links the point sound aspect interface to its PointSoundAspect
 * implementation and adds no settings.
 */
using UnityEngine;
using Core.GameLogic.Aspects.Configs;

namespace Core.GameLogic.Aspects.PointVisual
{
    [CreateAssetMenu(fileName = "PointSoundVisualConfig", menuName = "Configs/AspectConfigs/VisualAspectConfigs/PointSoundVisualConfig")]
    [System.Serializable]
    public class PointSoundAspectConfig : AspectConfigBase<IPointSoundAspect, PointSoundAspect>
    {
    }
}
