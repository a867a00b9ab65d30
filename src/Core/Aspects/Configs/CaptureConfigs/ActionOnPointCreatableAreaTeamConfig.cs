/*
 * Asset type pairing the creatable-area team action aspect interface with its implementation and
 * listing area configs.
 */
using Core.GameLogic.Aspects.ActionAspects;
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Aspects.Configs.CaptureConfigs
{
    [CreateAssetMenu(menuName = "Configs/AspectConfigs/PointActionsConfigs/ActionOnPointCreatableAreaTeam",
        fileName = "ActionOnPointCreatableAreaTeam")]
    [System.Serializable]
    public class ActionOnPointCreatableAreaTeamConfig : AspectConfigBase<IChangeCreatableAreaTeamActionAspect,
        ActionOnChangeCreatableAreaAspect>
    {
        /// <summary>
        /// Inspector-filled array of area configs; may be empty.
        /// </summary>
        public GameObjectConfig[] AreasConfigs;
    }
}
