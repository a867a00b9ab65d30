using System;
using Core.GameLogic.Aspects.CaptureAspects;
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Aspects.Configs.CaptureConfigs
{
    /// <summary>
    /// A capturable bridge: how much capturing it takes, its capture radius, and the teams whose
    /// capture progress is sent (in this order).
    /// </summary>
    [Serializable]
    [CreateAssetMenu(fileName = "CapturableBridgeAspect", menuName = "Configs/AspectConfigs/CaptureConfigs/CapturableBridgeAspect")]
    public class CapturableBridgeAspectConfig : AspectConfigBase<ICapturableAspect, CapturableBridgeAspect>
    {
        public float NecessaryCaptureValue = 100f;
        public float CaptureRadius = 5f;
        public Team[] TeamForPercents = { Team.Team0, Team.Team1 };
    }
}
