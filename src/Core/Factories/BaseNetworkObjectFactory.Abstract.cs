using System;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Factories
{
    public abstract partial class BaseNetworkObjectFactory<TObject, TPrototype, TCreateType>
    {
        /// <summary>
        /// Makes a new object from the prototype when the cache has none free.
        /// </summary>
        protected abstract TObject CreateNewObject(Vector3 position, Quaternion rotation, TCreateType creationType, TPrototype prototype,
            short userId, Action<TObject> rawObjectAction = null, IGameObject creator = null);

        /// <summary>
        /// Resets a cached object for its next use: owner, creator and the raw object action.
        /// </summary>
        protected abstract void PrepareForReuse(TObject cachedObject, Vector3 position, Quaternion rotation, TPrototype prototype,
            short userId, Action<TObject> rawObjectAction = null, IGameObject creator = null);
    }
}
