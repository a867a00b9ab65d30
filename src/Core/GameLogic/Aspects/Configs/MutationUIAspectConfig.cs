/*
 * Pairs IMutationUIAspect with MutationUIAspect and adds no settings of its own.
 */
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "MutationUIAspect", menuName = "Configs/AspectConfigs/VisualAspectConfigs/MutationUIAspect", order = 1)]
    [System.Serializable]
    public class MutationUIAspectConfig : AspectConfigBase<IMutationUIAspect, MutationUIAspect>
    {
    }
}
