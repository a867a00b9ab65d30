namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// Shows the owner's mutation UI.
    /// </summary>
    public interface IMutationUIAspect : IAspect
    {
    }
}
