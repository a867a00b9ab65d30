/*
 * Describes a timed fill-colour overlay and creates instances of it. CreateInstance turns a
 * duration into an absolute end time via CalculateEndTime and builds a FillColorEffectInstance
 * stamped with the current game time. The instance exposes the IHasTimeRangeWithFade data, and its
 * ColorWithFade scales the config colour by the fade factor derived from that time range.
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
    [CreateAssetMenu(fileName = "FillColorEffectOption",menuName = "Configs/EffectOption/FillColorEffectOption")]
    [GameLogic.Aspects.SerializeConfigInfo(" Конфиг, где описывается определенный эффект для наложения")]
    public class FillColorEffectConfig : UnionConfig
    {
        [UsedImplicitly, SerializeField]
        public Color EffectColor;

        [UsedImplicitly, SerializeField]
        public float ShowingTime = 0.25f;

        [UsedImplicitly, SerializeField]
        public float HidingTime = 0.25f;

        [UsedImplicitly, SerializeField]
        public float DefaultDuration = 1f;

        [UsedImplicitly, SerializeField]
        public AlphaBlendType AlphaBlend = AlphaBlendType.UseMax;

        /// <summary>
        /// Converts a relative duration to absolute game time: at Time.time 12 a duration of 1.5
        /// ends at 13.5, and a null duration gives a null end time. It is virtual so subclasses can
        /// extend the end.
        /// </summary>
        public virtual float? CalculateEndTime(float? duration)
        {
            if (duration == null)
                return null;

            var startTime = Time.time;

            float? endTime = duration;

            endTime = endTime == null ? (float?)null : startTime + endTime.Value;

            return endTime;
        }
        /// <summary>
        /// Uses DefaultDuration from the asset, so this overload gives a fixed-length instance
        /// rather than one with a null end.
        /// </summary>
        public FillColorEffectInstance CreateInstance()
        {
            return CreateInstance(DefaultDuration);
        }
        
        public FillColorEffectInstance CreateInstance(float? duration)
        {
            return new FillColorEffectInstance(this, CalculateEndTime(duration));
        }

        public enum AlphaBlendType
        {
            /// <summary>
            /// Best of color instance and added color
            /// </summary>
            UseMax = 0,

            Increase = 10
        }
    }

    public class FillColorEffectInstance : IHasTimeRangeWithFade
    {
        public FillColorEffectConfig Config;

        public float ShowingTime => Config?.ShowingTime ?? 0;
        public float HidingTime => Config?.HidingTime ?? 0;
        /// <summary>
        /// Reads Config directly, unlike the show and hide times, so it needs a non-null Config.
        /// </summary>
        public virtual Color TargetColor => Config.EffectColor;
        public virtual Color ColorWithFade => TargetColor * this.GetTimeRangeFadeFactor();
        public float StartTime { get; set; }
        public float? EndTime { get; set; }

        public FillColorEffectInstance(FillColorEffectConfig config, float? endTime)
        {
            StartTime = Time.time;

            Config = config;
            EndTime = endTime;
        }
    }
}
