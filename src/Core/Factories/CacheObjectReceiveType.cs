namespace Core.Factories
{
    /// <summary>
    /// What the cache does with an object sent to it.
    /// </summary>
    public enum CacheObjectReceiveType
    {
        /// <summary>Kept (disabled) in the cache for reuse.</summary>
        DisableInCache,
        /// <summary>Dropped from the cache; the object is not reused.</summary>
        DestroyInCache
    }
}
