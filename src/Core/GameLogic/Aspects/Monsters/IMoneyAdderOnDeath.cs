namespace Core.GameLogic.Aspects.Monsters
{
    /// <summary>
    /// Gives money to the killer of the owner.
    /// </summary>
    public interface IMoneyAdderOnDeath : INetworkAspect
    {
    }
}
