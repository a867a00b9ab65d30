/*
 * Fog-of-war revealer config with an upward vision value and a plain vision range of 6. It has
 * separate ranges inside bushes (1.5) and around bushes (4), and an upgradable VisionRangeData
 * whose base also starts at 6.
 */
using Core.Configs;
using Core.GameLogic.GameObjects;
using System;
using Core.ComplexValue;
using Scripts.Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [Serializable]
    [CreateAssetMenu(fileName = "FogOfWarRevealerAspect",
        menuName = "Configs/AspectConfigs/FogOfWar/FogOfWarRevealerAspect")]
    public class FogOfWarRevealerAspectConfig : AspectConfigBase<IFogOfWarRevealerAspect, FogOfWarRevealerAspect>
    {
        [SerializeField] public float UpVision;
        
        [SerializeField] public float VisionRange = 6f;

        [SerializeField] public float VisionRangeInsideBush = 1.5f;
        [SerializeField] public float VisionRangeAroundBush = 4f;

        [SerializeField] public ComplexFloatData VisionRangeData = new ComplexFloatData {BaseValue = 6f};
    }
}
