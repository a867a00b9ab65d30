/*
 * Asset type pairing the respawn-phase action aspect interface with its implementation, plus a
 * list of per-team phase entries.
 */
using System;
using Core.GameLogic.Aspects.ActionAspects;
using Core.GameLogic.Aspects.Configs;
using Quests;
using UnityEngine;

namespace Core.Aspects.Configs.CaptureConfigs
{
    [CreateAssetMenu(menuName = "Configs/AspectConfigs/PointActionsConfigs/ActionOnRespawnPhase",
        fileName = "ActionOnRespawnPhase")]
    [System.Serializable]
    public class ActionOnRespawnPhaseConfig : AspectConfigBase<IRespawnPhaseActionAspect, ActionOnRespawnPhaseAspect>
    {
        [SerializeField]
        public SpawnPhaseConfigElement[] SpawnPhaseConfigs;
    }

    /// <summary>
    /// Plain serializable class, so each entry is edited inline in the Inspector array; new entries
    /// start with thresholds 3 and 2 and the other numbers at 0.
    /// </summary>
    [System.Serializable]
    public class SpawnPhaseConfigElement
    {
        public Team ActionTeam;
        public int CapturedPhaseValue;
        public int LoosedPhaseValue;
        public int MinPointsCountToStartPhase = 3;
        public int MaxPointsCountToStopPhase = 2;
    }
}
