/*
 * Extends the fill-colour effect with extra lingering time and adds an instance type whose fade is
 * driven by the caller instead of by time.
 */
using System;
using Core.GameLogic.Aspects.Configs;
using JetBrains.Annotations;
using PlayFab.Json;
using UnityEngine;
using UnityHelpers;

namespace Core.Visual.Particles
{
    [Serializable]
    [CreateAssetMenu(fileName = "AffectorFillColorEffect", menuName = "Configs/EffectOption/AffectorFillColorEffect")]
    [GameLogic.Aspects.SerializeConfigInfo(" Конфиг, где описывается определенный эффект для наложения")]
    public class AffectorFillColorEffectConfig : FillColorEffectConfig
    {
        [UsedImplicitly, SerializeField]
        public float AlphaPerSecondFactor = 1f;

        [UsedImplicitly, SerializeField]
        public float AdditionalDuration = 1f;

        /// <summary>
        /// Adds AdditionalDuration after the base end time: at Time.time 10 with duration 2 and
        /// AdditionalDuration 1 the end is 13. A null duration still gives null.
        /// </summary>
        public override float? CalculateEndTime(float? duration)
        {
            if (duration == null)
                return null;
            
            var endTime = base.CalculateEndTime(duration);
            var delay = AdditionalDuration;

            return endTime == null ? (float?)null : endTime.Value + delay;
        }

        public ManualFillColorEffectInstance CreateManualInstance(float? duration)
        {
            return new ManualFillColorEffectInstance(this, CalculateEndTime(duration));
        }
    }

    public class ManualFillColorEffectInstance : FillColorEffectInstance
    {
        public ManualFillColorEffectInstance(FillColorEffectConfig config, float? endTime) : base(config, endTime)
        {
        }

        /// <summary>
        /// Uses CurrentFade, not the time-range fade, so the caller must set it; it starts at 0,
        /// which multiplies the colour to zero.
        /// </summary>
        public override Color ColorWithFade => TargetColor * CurrentFade;
        public float CurrentFade { get; set; }
    }
}
