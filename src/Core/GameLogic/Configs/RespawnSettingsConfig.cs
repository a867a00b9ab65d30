/*
 * Respawn settings: a default mode respawn config, a list of per-mode configs set through the
 * inspector, and two integer timings for bots paying to respawn.
 */
using System;
using System.Collections.Generic;
using Core.GameLogic.Aspects;
using UnityEngine;
using Core.GameLogic.Aspects.Respawn;

namespace Core.GameLogic.Configs
{
    [Serializable]
    [CreateAssetMenu(fileName = "RespawnSettingsConfig", menuName = "Configs/OtherConfigs/RespawnSettingsConfig")]
    public class RespawnSettingsConfig : ScriptableObject
    {
        [SerializeField] 
        private ModeRespawnConfig defaultRespawnConfig;

        [SerializeField] 
        private List<ModeRespawnConfig> respawnConfigs = new List<ModeRespawnConfig>();
        
        
        [Header("Respawn by Money settings")]
        [Tooltip("Время раз в которое бот пытается реснуться за деньги")]
        public int DecideToReviweAfterDeathTime;

        [Tooltip("Время раз в которое бот пытается реснуться за деньги")]
        public int ReviweByMoneyTimeOffset;
    }
}
