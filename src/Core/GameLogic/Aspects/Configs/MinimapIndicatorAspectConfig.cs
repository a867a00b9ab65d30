/*
 * Configures MinimapIndicatorAspect for IMinimapIndicatorAspect and holds only the indicator
 * prefab.
 */
using Assets.Scripts.UI.MiniMap.Indicators;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "MinimapIndicatorAspect", menuName = "Configs/AspectConfigs/MinimapIndicatorAspectConfigs/MinimapIndicatorAspect")]
    [System.Serializable]
    public class MinimapIndicatorAspectConfig : AspectConfigBase<IMinimapIndicatorAspect, MinimapIndicatorAspect>
    {
        [SerializeField]
        [UsedImplicitly]
        public UIMiniMapIndicator indicatorPrefab;
    }
}
