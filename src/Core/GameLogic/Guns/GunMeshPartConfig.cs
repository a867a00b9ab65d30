/*
 * Asset listing the mesh prefabs to attach to a gun visual, each with an optional bone name.
 * Create wraps the gun and this asset in a GunMeshPart, which consumes PartsForCreate.
 */
using Core.Visual.Guns;
using UnityEngine;
using Core.Visual.Guns.GunMuzzleFlash;

namespace Core.GameLogic.Guns
{
    [System.Serializable]
    [CreateAssetMenu(
    fileName = "GunMeshPartConfig",
    menuName = "Configs/GunsConfigs/GunMeshPartConfig",
    order = 0)]
    public class GunMeshPartConfig : GunVisualPartBaseConfig
    {
        /// <summary>
        /// Holds one entry per mesh, and entries keep the order in which they were set in the
        /// inspector.
        /// </summary>
        [SerializeField]
        public MeshOptions[] PartsForCreate;

        /// <summary>
        /// The struct is serializable so that Unity can show and save the array entries; as a
        /// struct, each entry is read by value.
        /// </summary>
        [System.Serializable]
        public struct MeshOptions
        {
            [Tooltip("Префаб который надо отобразить.")]
            [SerializeField] 
            public GameObject MeshPrefab;

            [Tooltip("Имя кости. Если пусто - будет использовано по умолчанию.")]
            [SerializeField]
            public string RootName;
        }

        public override GunVisualPartBase Create(GunVisualObject gun)
        {
            return new GunMeshPart(gun, this);
        }
    }
}
