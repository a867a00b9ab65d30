/*
 * Asset describing a shader overlay effect: texture map, colour, speed, fade, transparency values
 * and show and hide times. The nested ShaderEffectInstance pairs one config with a start time and
 * an optional end time for the IHasTimeRangeWithFade contract.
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
    [CreateAssetMenu(fileName = "EffectOptionConfig", menuName = "Configs/EffectOption/EffectOptionConfig")]
    [GameLogic.Aspects.SerializeConfigInfo(" Конфиг, где описывается определенный эффект для наложения")]
    public class EffectOptionConfig : UnionConfig
    {						   
        [UsedImplicitly, SerializeField]
        public Texture EffectMap;
        
        [UsedImplicitly, SerializeField]
        public Color EffectColor;

        [UsedImplicitly, SerializeField]
        public Vector2 EffectSpeed = Vector2.one;

        [UsedImplicitly, SerializeField]
        public float EffectFade = 0.7f;

        [UsedImplicitly, SerializeField]
        public float Transparent = 1f;

        [UsedImplicitly, SerializeField]
        public float MaskTransparent = 1f;

        [UsedImplicitly, SerializeField]
        public float ShowingTime = 0.25f;

        [UsedImplicitly, SerializeField]
        public float HidingTime = 0.25f;

        /// <summary>
        /// Show and hide times are read from Config on each access, so changes to the asset reach
        /// live instances, and a null Config gives 0.
        /// </summary>
        public class ShaderEffectInstance : IHasTimeRangeWithFade
        {
            public EffectOptionConfig Config;

            public float ShowingTime => Config?.ShowingTime ?? 0;
            public float HidingTime => Config?.HidingTime ?? 0;
            public float StartTime { get; set; }
            public float? EndTime { get; set; }

            public ShaderEffectInstance(EffectOptionConfig config, float? endTime)
            {
                // The start is stamped with Time.time at construction; endTime is taken as an
                // absolute time, and null is allowed.
                StartTime = Time.time;

                Config = config;
                EndTime = endTime;
            }
        }
    }
}
