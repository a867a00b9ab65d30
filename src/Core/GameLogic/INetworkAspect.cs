using Core.GameLogic.Aspects;

namespace Core.GameLogic
{
    /// <summary>
    /// An aspect that is synchronised over the network (a NetworkBehaviour, see BaseNetworkAspect).
    /// </summary>
    public interface INetworkAspect : IAspect
    {
    }
}
