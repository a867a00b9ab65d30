/*
 * Configures RandomVisualAspect as an IVisualAspect through the visual base config, with a pool of
 * prefabs to instantiate.
 */
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "RandomVisualAspectConfig", menuName = "Configs/AspectConfigs/VisualAspectConfigs/RandomVisualAspectConfig", order = 5)]
    [System.Serializable]
    public class RandomVisualAspectConfig : BaseVisualAspectConfig<IVisualAspect, RandomVisualAspect>
    {
        public GameObject[] ObjectsForInstantiate;
    }
}
