/*
 * Configures StaticObjectMinimapIndicatorAspect for IMinimapIndicatorAspect with a single
 * ElementId string.
 */
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "StaticObjectMinimapIndicatorAspectConfig", menuName = "Configs/AspectConfigs/MinimapIndicatorAspectConfigs/StaticObjectMinimapIndicatorAspectConfig")]
    [System.Serializable]
    public class StaticObjectMinimapIndicatorAspectConfig : AspectConfigBase<IMinimapIndicatorAspect, StaticObjectMinimapIndicatorAspect>
    {
        public string ElementId;
    }
}
