/*
 * Asset type, made from the Unity Assets menu, that only pairs the bridge-collidable aspect
 * interface with its implementation and adds no settings of its own.
 */
using Core.GameLogic.Aspects.ActionAspects;
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Aspects.Configs.CaptureConfigs
{
    [CreateAssetMenu(menuName = "Configs/AspectConfigs/PointActionsConfigs/ActionOnChangeBridgeCollidable",
        fileName = "ActionOnChangeBridgeCollidable")]
    [System.Serializable]
    public class ActionOnChangeBridgeCollidableConfig : AspectConfigBase<IChangeBridgeCollidableAspect,
        ActionOnChangeBridgeCollidableAspect>
    {

    }
}
