/*
 * Configures GrenadeControllAspect for the IGrenadeControllAspect interface with a single layer
 * mask, GraundLayerMask.
 */
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "GrenadeControllAspect", menuName = "Configs/AspectConfigs/Other/GrenadeControllAspect")]
    [System.Serializable]
    public class GrenadeControllAspectConfig : AspectConfigBase<IGrenadeControllAspect, GrenadeControllAspect>
    {
        [SerializeField]
        public LayerMask GraundLayerMask;
    }
}
