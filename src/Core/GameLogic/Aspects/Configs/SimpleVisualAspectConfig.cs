/*
 * Configures SimpleVisualAspect as an IVisualAspect with prefabs to instantiate and two flags.
 */
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "SimpleVisualAspect", menuName = "Configs/AspectConfigs/VisualAspectConfigs/SimpleVisualAspect", order = 1)]
    [System.Serializable]
    public class SimpleVisualAspectConfig : BaseVisualAspectConfig<IVisualAspect, SimpleVisualAspect>
    {
        [SerializeField]
        public GameObject[] ObjectsForInstantiate;

        /// <summary>
        /// The two flags, SpawnOneRandomObjectForInstance and IsFogOfWarActive, are serialized.
        /// IsFogOfWarActive has no SerializeField but is still serialized because it is public.
        /// </summary>
        [SerializeField]
        public bool SpawnOneRandomObjectForInstance;
        
        public bool IsFogOfWarActive;
    }
}
