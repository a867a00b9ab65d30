/*
 * Serializable data shapes for rewarded ads. They hold per-player state (attempts left and an
 * optional last refresh time) and the settings for view caps, currency rewards and boost amounts.
 */
using System;
using Core.Matchmake;
using SolleTia.BackEnd;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;
using Debug = Core.Debug;

namespace Core.PlayFab.Structures
{
    [Serializable]
    public class AdsPlayerInfo
    {
        public int AttemptsLeft;
        /// <summary>
        /// Nullable, so a missing refresh time stays distinct from zero.
        /// </summary>
        public long? LastRefreshDate;
    }
    
    [Serializable]
    public class AdsSettings
    {
        public int ViewsMaxCount;
        public int ViewsForBattle;
        public int HardCurrencyAmount;
        public int SoftCurrencyAmount;
        // Ускорения
        public int ChestBoostMinutes;
        public int UpgradeBoostMinutes;
        public int PremiumBoostMinutes;
        public int WorkshopBoostMinutes;
        /// <summary>
        /// An array of percentages, unlike the single value used for the daily reward boost.
        /// </summary>
        public float[] QuestRewardBoostPercent;
        public float DailyRewardBoostPercent;
    }
}
