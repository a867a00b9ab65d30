/*
 * Asset type, made from the Unity Assets menu, that only pairs the area node element aspect
 * interface with its implementation.
 */
using Core.GameLogic.Aspects.BuildableObjects.Towers;
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Aspects.Configs.CaptureConfigs.Towers
{
    [CreateAssetMenu(menuName = "Configs/AspectConfigs/AreaNodes/AreaNodeElementAspect",
        fileName = "AreaNodeElementAspect")]
    [System.Serializable]
    public class AreaNodeElementAspectConfig : AspectConfigBase<IAreaNodeElementAspect,
        AreaNodeElementAspect>
    {
    }
}
