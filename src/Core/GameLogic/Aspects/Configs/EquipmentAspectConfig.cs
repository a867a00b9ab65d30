/*
 * Abstract base for equipment aspect configs that adds a default gun to the interface and
 * implementation pairing from AspectConfigBase. TAspectRealization must be a MonoBehaviour that
 * implements IAspect.
 */
using Core.GameLogic.Guns;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

namespace Core.GameLogic.Aspects.Configs
{
    public abstract class EquipmentAspectConfig<TAspectInterface, TAspectRealization> : AspectConfigBase<TAspectInterface, TAspectRealization>, IEquipmentAspectConfig
        where TAspectInterface : IAspect
        where TAspectRealization : MonoBehaviour, IAspect
    {
        /// <summary>
        /// The field is private and exposed only through the read-only DefaultGunConfig property.
        /// FormerlySerializedAs keeps values saved under the old public field name.
        /// </summary>
        [SerializeField]
        [UsedImplicitly]
        [FormerlySerializedAs("DefaultGunConfig")]
        private GunConfig defaultGunConfig;

        public GunConfig DefaultGunConfig => defaultGunConfig;
    }
}
