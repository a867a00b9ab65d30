/*
 * Asset for a cylinder-shaped splash damage module, adding an offset and a height scale to the
 * common damage-module fields. Create builds a GunSplashCylinderDamageModule for a gun, an owner
 * and a damage modifier.
 */
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Guns
{
    [System.Serializable]
    [CreateAssetMenu(
        fileName = "GunSplashCylinderDamageModule",
        menuName = "Configs/GunsConfigs/DamageModules/Splash Cylinder",
        order = 1)]
    public class GunSplashCylinderDamageModuleConfig : GunDamageModuleConfig
    {
        [Header("Радиус оружия - это радиус цилиндра.")]
        [SerializeField, Tooltip("Максимальный угол, по которому дамажит оружие")]
        public float CylinderOffcet;

        [Tooltip("Определяет высоту(вниз или вверх) на которую дамажит модуль. перемножается с DamageRange")]
        [SerializeField] 
        public float HeightScale = 1.0f;

        public override GunDamageModule Create(IGun gun, IGameObject owner, float damageModificator)
        {
            return new GunSplashCylinderDamageModule(this, gun, owner, damageModificator);
        }
    }
}
