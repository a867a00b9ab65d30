namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// Holds the owner's resistances.
    /// </summary>
    public interface IResistanceAspect : IAspect
    {
    }
}
