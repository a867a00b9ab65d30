/*
 * Config whose single value is HideTimeAfterDamage, which defaults to zero. It builds through the
 * generic IAspect and BaseAspect pair.
 */
using Core.Configs;
using System;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [Serializable]
    [CreateAssetMenu(fileName = "FogOfWarVictimRevealerAspectConfig",
        menuName = "Configs/AspectConfigs/FogOfWar/FogOfWarVictimRevealerAspectConfig")]
    public class FogOfWarVictimRevealerAspectConfig : AspectConfigBase<IAspect, BaseAspect>
    {
        [SerializeField] public float HideTimeAfterDamage;
    }
}
