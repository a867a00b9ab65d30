/*
 * Configures WDWaterBottleAspect for IWaterBottleAspect with a capture time and a lifetime.
 */
using Scripts.Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "WDWaterBottleAspectConfig", menuName = "Configs/AspectConfigs/WaterBottle/WDWaterBottleAspectConfig")]
    [System.Serializable]
    public class WDWaterBottleAspectConfig : AspectConfigBase<IWaterBottleAspect, WDWaterBottleAspect>
    {
        [SerializeField]
        public float CaptureBottleTime = 2f;

        /// <summary>
        /// Defaults are 2 for capture time and 20 for lifetime.
        /// </summary>
        [SerializeField]
        public float LifeTime = 20f;
    }
}
