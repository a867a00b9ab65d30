/*
 * Fog-of-war actor config: whether allies always see the object, an upgradable invisibility flag
 * that starts false, and a radius for forced visibility on intersection with other actors.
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
    [CreateAssetMenu(fileName = "FogOfWarActorAspect",
        menuName = "Configs/AspectConfigs/FogOfWar/FogOfWarActorAspect")]
    public class FogOfWarActorAspectConfig : AspectConfigBase<IFogOfWarActorAspect, FogOfWarActorAspect>
    {
        [SerializeField] public bool AlwaysShowForAllies;

        [SerializeField] public ComplexBoolData IsInvisible = new ComplexBoolData {BaseValue = false};

        [SerializeField] public float IntersectionActorForceVisibleRadius;
    }
}
