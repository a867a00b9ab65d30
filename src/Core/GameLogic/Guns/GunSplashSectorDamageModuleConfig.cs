/*
 * Asset for a sector-shaped splash damage module, adding a damage angle and a height scale to the
 * common damage-module fields. Create builds a GunSplashSectorDamageModule for a gun, an owner and
 * a damage modifier.
 */
using UnityEngine;
using Core.GameLogic.GameObjects;

namespace Core.GameLogic.Guns
{
    [System.Serializable]
    [CreateAssetMenu(
        fileName = "GunSplashSectorDamageModule",
        menuName = "Configs/GunsConfigs/DamageModules/Splash Sector",
        order = 1)]
    public class GunSplashSectorDamageModuleConfig : GunDamageModuleConfig
    {
        [Tooltip("Максимальный угол, по которому дамажит оружие")]
        [SerializeField]
        public float DamageAngle;

        [Tooltip("Определяет высоту(вниз или вверх) на которую дамажит модуль. перемножается с DamageRange")]
        [SerializeField] 
        public float HeightScale = 1.0f;


        public override GunDamageModule Create(IGun gun, IGameObject owner, float damageModificator)
        {
            return new GunSplashSectorDamageModule(this, gun, owner,damageModificator);
        }
    }
}
