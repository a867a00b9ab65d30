/*
 * Declares an aspect that shows blood described by a BloodConfig for a creator object, along with
 * the enums and serializable entry used for blood settings. Each BloodTypesTime entry pairs a
 * blood type with a delay, particle configs, and whether the blood faces before or behind the
 * object.
 */
using Core.GameLogic.GameObjects;
using Core.Visual.Particles;
using System;
using UnityEngine;

namespace Core.GameLogic.Aspects.BloodVisualAspect
{
    public interface IBloodVisualAspect : IAspect, IReleasable
    {
        void ShowBlood(BloodConfig bloodConfig, IGameObject creator);
    }
    public enum RotationBlood
    {
        BeforeObject,
        BehindObject
    }
    public enum BloodTypes
    {

        CommonBiologicalType,
        CommonMechanicalType
    }
    [Serializable]
    public struct BloodTypesTime
    {
        [SerializeField]
        public BloodTypes BloodTypes;
        [SerializeField]
        public float TimeDelay;
        [SerializeField]
        public ParticleConfig[] ParticleConfig;
        [SerializeField]
        public RotationBlood RotationBlood;
    }

}
