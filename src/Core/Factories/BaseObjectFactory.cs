using UnityEngine;

namespace Core.Factories
{
    /// <summary>
    /// Caching version of a simple factory for objects.
    /// CreateObject() takes a cached object first and creates a new one only when none is cached.
    /// </summary>
    public abstract partial class BaseObjectFactory<TObject, TPrototype> : BaseFactory<TObject, TPrototype>
        where TObject : class, IUseCache
    {
        /// <summary>
        /// The settings decide how this factory's cache is set up.
        /// </summary>
        protected BaseObjectFactory(GameObjectsCacheConfig settings) : base(settings)
        {
        }

        public virtual TObject CreateObject(Vector3 position,
            Quaternion rotation,
            TPrototype prototype)
        {
            // A null result means no free object for this prototype.
            TObject cachedObject = GetFromCache(prototype, position, rotation);
            if (cachedObject == null)
            {
                cachedObject = CreateNewObject(position, rotation, prototype);
                if (cachedObject != null)
                {
                    // Only objects made just now are registered, so a creation that fails leaves
                    // nothing in the cache.
                    RegisterInCache(cachedObject, prototype);
                }
            }
            else
            {
                // Reused objects get their state reset for the new prototype and position.
                PrepareForReuse(cachedObject, position, rotation, prototype);
            }

            return cachedObject;
        }
    }
}
