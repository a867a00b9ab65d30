namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// Marks an object as a bonus pickup.
    /// </summary>
    public interface IBonusAspect : IAspect
    {
    }
}
