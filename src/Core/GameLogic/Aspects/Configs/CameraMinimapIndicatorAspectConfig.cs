/*
 * Configures the camera minimap indicator aspect by pairing IMinimapIndicatorAspect with
 * CameraMinimapIndicatorAspect and holding one indicator prefab.
 */
using Assets.Scripts.UI.MiniMap.Indicators;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "CameraMinimapIndicatorAspectConfig", menuName = "Configs/AspectConfigs/MinimapIndicatorAspectConfigs/CameraMinimapIndicatorAspectConfig")]
    [System.Serializable]
    public class CameraMinimapIndicatorAspectConfig : AspectConfigBase<IMinimapIndicatorAspect,
        CameraMinimapIndicatorAspect>
    {
        /// <summary>
        /// UsedImplicitly tells JetBrains analyzers that the field is used without visible
        /// references, for example through serialization.
        /// </summary>
        [SerializeField]
        [UsedImplicitly]
        public UIMiniMapIndicator indicatorPrefab;
    }
}
