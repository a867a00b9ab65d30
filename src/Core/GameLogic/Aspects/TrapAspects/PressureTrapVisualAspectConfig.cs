using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.GameLogic.Aspects.TrapAspects
{
    /// <summary>
    /// The prefabs a pressure trap shows while it is not pressed.
    /// </summary>
    [CreateAssetMenu(fileName = "PressureTrapVisualAspect", menuName = "Configs/AspectConfigs/VisualAspectConfigs/PressureTrapVisualAspect")]
    [System.Serializable]
    public class PressureTrapVisualAspectConfig : BaseVisualAspectConfig<IVisualAspect, PressureTrapVisualAspect>
    {
        public GameObject[] ObjectsForInstantiate;
    }
}
