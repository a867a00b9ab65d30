/*
 * Editor asset holding the clip the protectable item aspect plays and the health drop, 200 by
 * default, that must be exceeded first.
 */
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.GameLogic.Aspects.ProtectableItems
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "ProtectableItemAspectConfig", menuName = "Configs/AspectConfigs/ProtectableItemAspectConfig/ProtectableItemAspectConfig")]
    public class ProtectableItemAspectConfig : AspectConfigBase<IProtectableItem, ProtectableItemAspect>
    {
        public AudioClip Clip;
        public float DamageValue = 200;
    }
}
