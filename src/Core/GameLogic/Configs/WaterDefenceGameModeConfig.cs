/*
 * Water defence mode settings: the base water count, the base loss per tick and the tick time, all
 * as integers.
 */
using System;
using UnityEngine;

namespace Core.GameLogic.Configs
{
    [Serializable]
    [CreateAssetMenu(fileName = "WaterDefenceGameModeConfig", menuName = "Configs/OtherConfigs/WaterDefenceGameModeConfig")]
    public class WaterDefenceGameModeConfig : GameModeConfig
    {
        [SerializeField] 
        public int BaseWaterLossPerTick;

        [SerializeField] 
        public int WaterTickTime;
        
        [SerializeField] 
        public int BaseWaterCount;
    }
}
