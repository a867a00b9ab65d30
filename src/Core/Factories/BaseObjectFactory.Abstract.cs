using UnityEngine;

namespace Core.Factories
{
    public abstract partial class BaseObjectFactory<TObject, TPrototype>
    {
        /// <summary>
        /// Makes a new object from the prototype when the cache has none free.
        /// </summary>
        protected abstract TObject CreateNewObject(Vector3 position, Quaternion rotation, TPrototype prototype);

        /// <summary>
        /// Resets a cached object for its next use.
        /// </summary>
        protected abstract void PrepareForReuse(TObject cachedObject, Vector3 position, Quaternion rotation, TPrototype prototype);
    }
}
