/*
 * Editor-created asset for the heal module; its one setting of its own is the RequerRayCast flag.
 */
namespace Core.GameLogic.Guns
{
    using System;
    using UnityEngine;

    [CreateAssetMenu(fileName = "GunHealModule", menuName="Configs/GunsConfigs/DamageModules/Heal Module", order = 1)]
    [Serializable]
    public class GunHealModuleConfig : GunDamageModuleConfig
    {
        [SerializeField]
        public bool RequerRayCast;

        /// <summary>
        /// Builds a GunHealModule, handing over this asset along with gun, owner and
        /// damageModificator unchanged.
        /// </summary>
        public override GunDamageModule Create(IGun gun, Core.GameLogic.GameObjects.IGameObject owner, float damageModificator)
        {
            return new GunHealModule(this, gun, owner, damageModificator);
        }
    }
}
