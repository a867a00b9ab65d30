/*
 * Damage module aimed at a target. Its constructor copies the RequerRayCast flag from the config,
 * and the heating and AOE modules both reuse this constructor.
 */
using UnityEngine;
using Core.GameLogic.GameObjects;

namespace Core.GameLogic.Guns
{
    public class GunToTargetDamageModule : GunDamageModule
    {
        /// <summary>
        /// The flag is copied once at construction, so later edits to the asset do not reach a
        /// module that already exists.
        /// </summary>
        private bool requerRayCast;

        public GunToTargetDamageModule(GunToTargetDamageModuleConfig config, IGun gun, GameObjects.IGameObject owner, float damageModificator) 
            : base(config,gun,owner,damageModificator)
        {
            requerRayCast = config.RequerRayCast;
        }

        public override void MakeShoot(Vector3 direction)
        {

        }
    }
}
