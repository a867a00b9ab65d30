namespace Core.GameLogic.Aspects.Monsters
{
    /// <summary>
    /// Adds money to whoever damages the owner.
    /// </summary>
    public interface IMoneyAdderOnDamage : INetworkAspect
    {
    }
}
