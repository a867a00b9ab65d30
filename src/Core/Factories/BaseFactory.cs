using UnityEngine;

namespace Core.Factories
{
    /// <summary>
    /// Caching version of a simple factory for objects.
    /// </summary>
    public abstract class BaseFactory<TObject, TPrototype> where TObject : class, IUseCache
    {
        /// <summary>
        /// One cache per factory, built from its own settings.
        /// </summary>
        private readonly GameObjectsCache gameObjectsCache;
        /// <summary>
        /// Objects are pooled by this id, so prototypes that return the same id share one pool.
        /// </summary>
        protected abstract int GetPrototypeId(TPrototype prototype);
        /// <summary>
        /// The instance id of the settings asset identifies this cache.
        /// </summary>
        protected int CacheId => gameObjectsCache.Settings.GetInstanceID();

        protected BaseFactory(GameObjectsCacheConfig settings)
        {
            gameObjectsCache = new GameObjectsCache(settings);
        }

        /// <summary>
        /// Called by the client side to get this Cachable object back onto its free list.
        /// </summary>
        public virtual void SendToCache(TObject cachedObject)
        {
            // The object is returned for reuse and not destroyed.
            gameObjectsCache.SendToCache(cachedObject);
        }


        protected virtual TObject GetFromCache(TPrototype prototype, Vector3 position,
            Quaternion rotation)
        {
            // Returns null when nothing for this prototype is free, which tells callers to create
            // a new object.
            return gameObjectsCache.GetObject<TObject>(GetPrototypeId(prototype), position, rotation);
        }

        protected virtual void RegisterInCache(TObject cachedObject, TPrototype prototype)
        {
            gameObjectsCache.RegisterInCache(cachedObject, GetPrototypeId(prototype));
        }
    }
}
