namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// A fog of war area that changes with the owner's state.
    /// </summary>
    public interface IFogOfWarDynamicAreaAspect : INetworkAspect
    {
    }
}
