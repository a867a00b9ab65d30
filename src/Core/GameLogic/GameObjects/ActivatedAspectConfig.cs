/*
 * Asset config, made from the Configs asset menu, that pairs IActivatedAspect with ActivatedAspect
 * and holds the affectorsOnActive array of affector configs.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [CreateAssetMenu(fileName = "ActivatedAspect", menuName = "Configs/AspectConfigs/Other/ActivatedAspect")]
    [System.Serializable]
    public class ActivatedAspectConfig : AspectConfigBase<IActivatedAspect, ActivatedAspect>
    {
        [SerializeField]
        public AffectorConfig[] affectorsOnActive;
    }
}
