/*
 * Base to-target damage-module asset with a single flag, RequerRayCast. The AOE and heating
 * configs extend it and override Create.
 */
using UnityEngine;
using Core.GameLogic.GameObjects;

namespace Core.GameLogic.Guns
{
    [System.Serializable]
    [CreateAssetMenu(
    fileName = "GunToTargetDamageModule",
    menuName = "Configs/GunsConfigs/DamageModules/To Target DamageModule",
    order = 1)]
    public class GunToTargetDamageModuleConfig : GunDamageModuleConfig
    {
        [SerializeField]
        public bool RequerRayCast;

        public override GunDamageModule Create(IGun gun, IGameObject owner,float damageModificator)
        {
            return new GunToTargetDamageModule(this, gun, owner,damageModificator);
        }
    }
}
