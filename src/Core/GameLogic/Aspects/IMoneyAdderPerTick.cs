namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// Adds money to the owner every tick.
    /// </summary>
    public interface IMoneyAdderPerTick : IAspect
    {
    }
}
