/*
 * Asset type pairing the unlock-point-on-death action aspect interface with its implementation and
 * holding one object config reference.
 */
using Core.GameLogic.Aspects.ActionAspects;
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Aspects.Configs.CaptureConfigs
{
    [CreateAssetMenu(menuName = "Configs/AspectConfigs/PointActionsConfigs/ActionOnChangePointLockStateOnDeathConfig",
        fileName = "ActionOnChangePointLockStateOnDeathConfig")]
    [System.Serializable]
    public class ActionOnChangePointLockStateOnDeathConfig : AspectConfigBase<IUnlockPointOnDeathActionAspect,
        ActionUnlockPointOnDeathAspect>
    {
        /// <summary>
        /// Set in the Inspector; null until assigned.
        /// </summary>
        public GameObjectConfig PointConfig;
    }
}
