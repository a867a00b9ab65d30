using System;
using Core.GameLogic.Aspects.CaptureAspects;
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Aspects.Configs.CaptureConfigs
{
    /// <summary>
    /// A capture point: how much capturing it takes, its capture and defence radii, the team that
    /// holds it at the start, and the teams whose capture progress is sent (in this order).
    /// </summary>
    [Serializable]
    [CreateAssetMenu(fileName = "CapturablePointAspect", menuName = "Configs/AspectConfigs/CaptureConfigs/CapturablePointAspect")]
    public class CapturablePointAspectConfig : AspectConfigBase<ICapturableAspect, CapturablePointAspect>
    {
        public float NecessaryCaptureValue = 100f;
        public float CaptureRadius = 5f;
        public float DefenceRadius = 8f;
        public Team DefaultTeam = Team.Neutral;
        public Team[] TeamForPercents = { Team.Team0, Team.Team1 };
    }
}
