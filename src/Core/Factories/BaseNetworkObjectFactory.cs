/*
 * Pooled creation of network objects. CreateObject asks the inherited cache for a free instance
 * under the prototype's id, and builds a new one through CreateNewObject only when the cache
 * returns null. A newly built instance is registered so that a later SendToCache can put it back
 * on the free list. A reused instance goes through PrepareForReuse instead, and both paths receive
 * the same position, rotation, prototype, user id, raw-object callback and creator.
 */
using System;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Factories
{
    /// <summary>
    /// Caching version of a simple factory for network objects.
    /// CreateObject() takes a cached object first and creates a new one only when none is cached.
    /// </summary>
    public abstract partial class BaseNetworkObjectFactory<TObject, TPrototype, TCreateType> : BaseFactory<TObject, TPrototype>
        where TObject : class, IUseCache where TCreateType : struct
    {
        protected BaseNetworkObjectFactory(GameObjectsCacheConfig settings) : base(settings)
        {
        }

        public virtual TObject CreateObject(Vector3 position,
            Quaternion rotation,
            TCreateType creationType,
            TPrototype prototype,
            short userId,
            Action<TObject> rawObjectAction = null,
            IGameObject creator = null)
        {
            TObject cachedObject = GetFromCache(prototype, position, rotation);
            if (cachedObject == null)
            {
                cachedObject = CreateNewObject(position, rotation, creationType, prototype, userId, rawObjectAction, creator);
                // A null result from CreateNewObject is not registered and is returned as is, so
                // callers must handle null.
                if (cachedObject != null)
                {
                    RegisterInCache(cachedObject, prototype);
                }
            }
            else
            {
                PrepareForReuse(cachedObject, position, rotation, prototype, userId, rawObjectAction, creator);
            }

            return cachedObject;
        }
    }
}
