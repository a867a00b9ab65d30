namespace UnityHelpers.NetworkExtension
{
    /// <summary>
    /// Marks what takes part in a network behaviour's state: the behaviour itself or a serializer
    /// it owns.
    /// </summary>
    public interface INetworkBehaviour
    {
    }
}
