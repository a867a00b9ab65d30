/*
 * Builds the client-side object, gun visual, particle, sound and skinned-mesh factories. Each
 * factory is configured from the cache configs in SharedSingletons.ConfigsContainer. The
 * constructor calls CreateFactories, so those configs must be loaded before a FactoriesContainer
 * is created. Calling CreateFactories again replaces every factory with a fresh instance.
 */
using Core.Factories;
using Core.Sounds;

namespace Core.GameLogic
{
    public class FactoriesContainer
    {
        public GameObjectClientFactory GameObjectFactory { get; private set; }
        public GunVisualFactory GunVisualFactory { get; private set; }
        public ParticleObjectFactory ParticlesFactory { get; private set; }
        public SoundEffectsFactory SoundFactory { get; private set; }
        public SkinnedMeshUnitFactory SkinnedMeshUnitFactory { get; private set; }

        public FactoriesContainer()
        {
            CreateFactories();
        }

        public void CreateFactories()
        {
            GameObjectFactory = new GameObjectClientFactory(SharedSingletons.ConfigsContainer.Configs.CachesContainerConfig.GameObjectsClientCacheConfig);
            // The gun visual factory is built from the same GameObjectsClientCacheConfig as the
            // game object factory.
            GunVisualFactory = new GunVisualFactory(SharedSingletons.ConfigsContainer.Configs.CachesContainerConfig.GameObjectsClientCacheConfig);
            ParticlesFactory = new ParticleObjectFactory(SharedSingletons.ConfigsContainer.Configs.CachesContainerConfig.ParticlesCacheConfig);
            SoundFactory = new SoundEffectsFactory(SharedSingletons.ConfigsContainer.Configs.CachesContainerConfig.SoundEffectsConfig);
            SkinnedMeshUnitFactory = new SkinnedMeshUnitFactory(SharedSingletons.ConfigsContainer.Configs.CachesContainerConfig.SkinnedMeshUnitCacheConfig);
        }
    }
}
