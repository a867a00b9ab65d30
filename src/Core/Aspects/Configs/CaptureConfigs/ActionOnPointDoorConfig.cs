/*
 * Asset type pairing the point-door action aspect interface with its implementation and holding an
 * array of point action containers set in the Inspector.
 */
using Core.GameLogic.Aspects.ActionAspects;
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Aspects.Configs.CaptureConfigs
{
    [CreateAssetMenu(menuName = "Configs/AspectConfigs/PointActionsConfigs/ActionOnPointDoor",
        fileName = "ActionOnPointDoor")]
    [System.Serializable]
    public class ActionOnPointDoorConfig : AspectConfigBase<IPointDoorActionAspect, ActionOnPointDoorAspect>
    {
        public PointActionsContainer[] PointsStateActions;
    }
}
