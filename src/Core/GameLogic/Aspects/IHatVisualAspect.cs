namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// Shows the owner's hat.
    /// </summary>
    public interface IHatVisualAspect : IAspect
    {
    }
}
