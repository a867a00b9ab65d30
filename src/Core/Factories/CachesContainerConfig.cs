/*
 * Asset, created from the Configs/CacheConfig menu, that groups the separate cache settings for
 * server game objects, client game objects, particles and skinned-mesh units, together with the
 * sound effects factory settings.
 */
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Factories
{
    [CreateAssetMenu(fileName = "CachesContainerConfig", menuName = "Configs/CacheConfig/CachesContainerConfig")]
    [System.Serializable]
    public class CachesContainerConfig : UnionConfig
    {
        [SerializeField] public GameObjectsCacheConfig GameObjectsServerCacheConfig;
        [SerializeField] public GameObjectsCacheConfig GameObjectsClientCacheConfig;
        [SerializeField] public GameObjectsCacheConfig ParticlesCacheConfig;

        [SerializeField] public GameObjectsCacheConfig SkinnedMeshUnitCacheConfig;

        [SerializeField] public SoundEffectsFactoryConfig SoundEffectsConfig;
    }
}
