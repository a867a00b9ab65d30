/*
 * Configures WaterBottleAspect for IWaterBottleAspect with a team-check flag and a capture time.
 */
using Scripts.Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "WaterBottleAspectConfig", menuName = "Configs/AspectConfigs/WaterBottle/WaterBottleAspectConfig")]
    [System.Serializable]
    public class WaterBottleAspectConfig : AspectConfigBase<IWaterBottleAspect, WaterBottleAspect>
    { 
        [SerializeField]
        public bool CheckTeam;

        /// <summary>
        /// Defaults to 2, and CheckTeam above defaults to false.
        /// </summary>
        [SerializeField]
        public float CaptureBottleTime = 2f;
    }
}
