namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// Shows the owner's fire range.
    /// </summary>
    public interface IFireRangeVisualAspect : IAspect
    {
    }
}
