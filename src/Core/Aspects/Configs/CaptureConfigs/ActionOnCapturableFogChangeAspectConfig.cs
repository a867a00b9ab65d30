/*
 * Asset type, made from the Unity Assets menu, that pairs the capturable-fog action aspect
 * interface with its implementation and carries one Inspector flag.
 */
using Core.GameLogic.Aspects.ActionAspects;
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Aspects.Configs.CaptureConfigs
{
    [CreateAssetMenu(menuName = "Configs/AspectConfigs/PointActionsConfigs/ActionOnCapturableFogChange",
        fileName = "ActionOnCapturableFogChange")]
    [System.Serializable]
    public class ActionOnCapturableFogChangeAspectConfig : AspectConfigBase<IActionOnCapturableFogChangeAspect,
        ActionOnCapturableFogChangeAspect>
    {
        /// <summary>
        /// False by default on new assets.
        /// </summary>
        [SerializeField]
        public bool DeactivateVisionOnCapture;
    }
}
