/*
 * Line-drawing visual aspect config: materials, line particles and on-death particles in per-team
 * arrays, plus a texture mapping mode, a width offset mode and a line height that defaults to 1.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Core.Configs;
using Core.GameLogic.GameObjects;
using Core.Visual;
using Core.Visual.Particles;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [Serializable]
    [CreateAssetMenu(fileName = "DrawLineVisualAspect",
        menuName = "Configs/AspectConfigs/VisualAspectConfigs/Other/DrawLineVisualAspect")]
    public class DrawLineVisualAspectConfig : AspectConfigBase<ILineDrawVisualAspect, DrawLineVisualAspect>
    {
        /// <summary>
        /// Unity stores enums by their integer value, so the explicit values 0 and 5 are what saved
        /// assets hold; renumbering them changes what existing assets mean.
        /// </summary>
        public enum TextureType
        {
            [SuppressMessage("ReSharper", "InconsistentNaming")]
            SIMPLE = 0,

            [SuppressMessage("ReSharper", "InconsistentNaming")]
            TILE_LENGTH = 5,
        }

        /// <summary>
        /// The explicit values 0 and 10 are likewise the values kept in saved assets.
        /// </summary>
        public enum OffsetType
        {
            [SuppressMessage("ReSharper", "InconsistentNaming")]
            VECTOR = 0,

            [SuppressMessage("ReSharper", "InconsistentNaming")]
            HORIZONTAL_CENTER = 10
        }

        public Material[] MaterialByTeam;
        public ParticleConfig[] ParticleByTeam;
        public ParticleConfig[] ParticleOnDeathByTeam;
        public TextureType MappingType;
        public OffsetType WidthOffsetType;
        public float LineHieght = 1.0f;
    }
}
