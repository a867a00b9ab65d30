/*
 * Death match mode settings. Public fields are serialized by Unity even without SerializeField, so
 * WaterTickDelay is stored too.
 */
using System;
using UnityEngine;

namespace Core.GameLogic.Configs
{
    [Serializable]
    [CreateAssetMenu(fileName = "DeathMatchGameModeConfig", menuName = "Configs/OtherConfigs/DeathMatchGameModeConfig")]
    public class DeathMatchGameModeConfig : GameModeConfig
    {
        [SerializeField] 
        public int MaxWaterForWin = 750;

        [SerializeField] 
        public int WaterPerPoint = 25;

        public int WaterTickDelay = 5;
    }
}
