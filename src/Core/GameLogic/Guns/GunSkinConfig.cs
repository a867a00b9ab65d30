using Core.GameLogic.Aspects.Configs;
using Core.PlayerGuns;
using UnityEngine;

namespace Core.GameLogic.Guns
{
    /// <summary>
    /// One look of a gun: its mesh, its visual parts, the bone it hangs on and how a unit holds
    /// it. A skin is also a clothes item, equipped by its PlayFab id.
    /// </summary>
    [System.Serializable]
    [CreateAssetMenu(fileName = "GunSkinConfig", menuName = "Configs/GunsConfigs/GunSkinConfig")]
    public class GunSkinConfig : ClothesConfig
    {
        [SerializeField]
        private string playFabId;

        public override string PlayFabId => playFabId;

        public GameObject MeshPrefab;

        public GunVisualPartBaseConfig[] GunVisualParts;

        /// <summary>
        /// Bone of the unit the gun hangs on; empty takes the default one.
        /// </summary>
        public string ParentNodeName;

        public GunAnimationSnatchType SnatchType;
    }
}
