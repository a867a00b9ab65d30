/*
 * Pairs IGunVisualAspect with GunVisualAspect and adds no settings of its own.
 */
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "GunVisualAspect", menuName = "Configs/AspectConfigs/VisualAspectConfigs/GunVisualAspect")]
    [System.Serializable]
    public class GunVisualAspectConfig : AspectConfigBase<IGunVisualAspect, GunVisualAspect>
    {
    }
}
