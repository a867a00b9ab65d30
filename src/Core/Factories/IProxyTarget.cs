namespace Core.Factories
{
    /// <summary>
    /// An object that is reached from outside through its proxy.
    /// </summary>
    public interface IProxyTarget<TInterface>
    {
        TInterface ProxyObject { get; }
    }
}
