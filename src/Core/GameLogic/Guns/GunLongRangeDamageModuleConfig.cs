/*
 * Editor-created asset for a long-range module; it adds a spread angle to the base config and
 * builds the runtime module from itself.
 */
namespace Core.GameLogic.Guns
{
    using System;
    using UnityEngine;

    [CreateAssetMenu(fileName = "GunLongRangeDamageModuleConfig", menuName="Configs/GunsConfigs/DamageModules/Long Range", order = 1)]
    [Serializable]
    public class GunLongRangeDamageModuleConfig : GunDamageModuleConfig
    {
        /// <summary>
        /// Because this is a half-angle, a value of 15 gives a total spread of 30 degrees.
        /// </summary>
        [Tooltip(" Угл разброса  по горизонтали. относительн напрпавления. т.е. это половина полного угла разброса.")]
        [SerializeField]
        public float SpreadAngel;

        /// <summary>
        /// Subclasses override this again to build their own module type from the same fields.
        /// </summary>
        public override GunDamageModule Create(IGun gun, Core.GameLogic.GameObjects.IGameObject owner, float damageModificator)
        {
            return new GunLongRangeDamageModule(this, gun, owner, damageModificator);
        }
    }
}
