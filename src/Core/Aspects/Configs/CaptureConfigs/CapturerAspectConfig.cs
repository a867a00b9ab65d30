/*
 * Asset type pairing the capturer aspect interface with its implementation and carrying a capture
 * coefficient.
 */
using Core.ComplexValue;
using Core.GameLogic.Aspects.CaptureAspects;
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Aspects.Configs.CaptureConfigs
{
    [CreateAssetMenu(menuName = "Configs/AspectConfigs/CaptureConfigs/CapturerAspect", order = 0,
        fileName = "CapturerAspect")]
    [System.Serializable]
    public class CapturerAspectConfig : AspectConfigBase<ICapturerAspect, CapturerAspect>
    {
        /// <summary>
        /// Base value starts at 0.0 on new assets.
        /// </summary>
        public ComplexFloatData CaptureCoefficient = new ComplexFloatData {BaseValue = 0.0f};
    }
}
