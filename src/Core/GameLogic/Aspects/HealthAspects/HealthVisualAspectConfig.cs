using System;
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.GameLogic.Aspects.HealthAspects
{
    /// <summary>
    /// The status bar over a character: whether it shows the name and the rage.
    /// </summary>
    [Serializable]
    [CreateAssetMenu(fileName = "HealthVisualAspect", menuName = "Configs/AspectConfigs/HealthVisualAspect")]
    public class HealthVisualAspectConfig : AspectConfigBase<IHealthVisualAspect, HealthVisualAspect>
    {
        [SerializeField]
        public bool ShowName = true;

        [SerializeField]
        public bool ShowRage;
    }
}
