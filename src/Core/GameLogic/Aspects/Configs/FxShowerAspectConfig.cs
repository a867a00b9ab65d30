/*
 * FX shower aspect config whose only setting is the list of particle configs kept in
 * PermanentParticles.
 */
using System;
using Core.Configs;
using Core.Visual.Particles;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [Serializable]
    [CreateAssetMenu(fileName = "FxShowerAspect", menuName = "Configs/AspectConfigs/FxShowersAspectsConfig/FxShowerAspect")]
    public class FxShowerAspectConfig : AspectConfigBase<IFxShowerAspect, FxShowerAspect>
    {
        [SerializeField] public ParticleConfig[] PermanentParticles;
    }
}
