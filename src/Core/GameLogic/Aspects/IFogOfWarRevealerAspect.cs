namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// Reveals the fog of war around the owner.
    /// </summary>
    public interface IFogOfWarRevealerAspect : INetworkAspect
    {
    }
}
