using Core.GameLogic.Behaviours;

namespace Core.Factories
{
    /// <summary>
    /// An object that the factories' caches pool and reuse.
    /// </summary>
    public interface IUseCache : IMonoBehaviour, IHasInstanceID
    {
        CacheObjectReceiveType CacheObjectReceiveType { get; }

        /// <summary>Called when the object is registered in the cache and each time it is taken out.</summary>
        void InitializeCache();

        /// <summary>Called when the object is sent back to the cache.</summary>
        void ReleaseCache();
    }
}
