namespace Core.Factories
{
    /// <summary>
    /// A stable handle that forwards to a swappable object (see ProxyObject).
    /// </summary>
    public interface IProxyObject<TInterface>
    {
        TInterface ReferenceObject { get; set; }

        /// <summary>Runs before the referenced object goes back to the cache.</summary>
        void PreReleaseCache();
    }
}
