/*
 * Configures UnitVisualAspect as an IVisualAspect with a base visual prefab and a set of player
 * skinned-mesh prefabs.
 */
using Core.Visual;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{   
    [CreateAssetMenu(fileName = "UnitVisualAspect", menuName = "Configs/AspectConfigs/VisualAspectConfigs/UnitVisualAspect")]
    [System.Serializable]
    public class UnitVisualAspectConfig : BaseVisualAspectConfig<IVisualAspect, UnitVisualAspect>
    {
        [UsedImplicitly]
        [SerializeField]
        public GameObject BaseVisualPrefab;

        /// <summary>
        /// UsedImplicitly marks both prefab fields as used through serialization.
        /// </summary>
        [SerializeField]
        [UsedImplicitly]
        public SkinnedMeshesSetPrefab PlayerMeshesSetPrefab;
    }
}
