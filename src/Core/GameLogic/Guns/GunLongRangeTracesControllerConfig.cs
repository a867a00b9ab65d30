/*
 * Asset that adds a trace prefab to the spawn settings inherited from
 * GunTracesControllerBaseConfig. Create hands this asset and the gun visual to a new
 * GunLongRangeTracesController.
 */
using Core.Visual.Guns;
using Core.Visual.Guns.GunTraces;
using UnityEngine;

namespace Core.GameLogic.Guns
{
    [System.Serializable]
    [CreateAssetMenu(
    fileName = "GunTracesControllerConfig",
    menuName = "Configs/GunsConfigs/GunTracesControllerConfig",
    order = 0)]
    public class GunLongRangeTracesControllerConfig : GunTracesControllerBaseConfig
    {
        [Header("Трейсы будут спавниться от точки(внутри визуала оружия) с именем TracesSpawnPoint")]
        [Tooltip("Трейсы будут спавниться от точки(внутри визуала оружия) с именем TracesSpawnPoint")]
        [SerializeField]
        public GameObject TracePrefab;

        /// <summary>
        /// Here the config is the first argument and the gun the second, the reverse of the
        /// muzzle-flash factories.
        /// </summary>
        public override GunVisualPartBase Create(GunVisualObject gun)
        {
            return new GunLongRangeTracesController(this, gun);
        }
    }
}
