/*
 * Asset for a multi-shot variant of the long-range module; it inherits SpreadAngel and adds a
 * bullet count and a second angle.
 */
namespace Core.GameLogic.Guns
{
    using System;
    using Core.GameLogic.GameObjects;
    using UnityEngine;

    [CreateAssetMenu(fileName = "GunMultiLongRangeDamageModuleConfig", menuName="Configs/GunsConfigs/DamageModules/Multi Long Range", order = 1)]
    [Serializable]
    public class GunMultiLongRangeDamageModuleConfig : GunLongRangeDamageModuleConfig
    {
        public int BulletsPerShoot;

        /// <summary>
        /// Instances created after this default was set start at 90 until edited.
        /// </summary>
        public float SpreadingAngle = 90f;

        /// <summary>
        /// Replaces the parent's factory, so this asset builds a GunMultiLongRangeDamageModule.
        /// </summary>
        public override GunDamageModule Create(IGun gun, Core.GameLogic.GameObjects.IGameObject owner, float damageModificator)
        {
            return new GunMultiLongRangeDamageModule(this, gun, owner, damageModificator);
        }
    }
}
