namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// Shows a bonus's message to the clients.
    /// </summary>
    public interface IBonusMessageAspect : INetworkAspect
    {
    }
}
