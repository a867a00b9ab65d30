/*
 * Config listing dynamic fog-of-war areas, each wrapped with an IsActive flag so every entry can
 * be switched on or off in the inspector.
 */
using Core.Configs;
using Core.GameLogic.GameObjects;
using Core.FogOfWar;
using System;
using Scripts.Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [Serializable]
    [CreateAssetMenu(fileName = "FogOfWarDynamicAreaAspect",
        menuName = "Configs/AspectConfigs/FogOfWar/FogOfWarDynamicAreaAspect")]
    public class FogOfWarDynamicAreaAspectConfig : AspectConfigBase<IFogOfWarDynamicAreaAspect, FogOfWarDynamicAreaAspect>
    {
        [SerializeField] public FogOfWarDynamicAreaWithStatus[] DynamicAreas;
    }

    [Serializable]
    public class FogOfWarDynamicAreaWithStatus
    {
        [SerializeField] public FogOfWarDynamicAreaConfig DynamicArea;
        /// <summary>
        /// New entries start active.
        /// </summary>
        public bool IsActive = true;
    }
}
