namespace Core.GameLogic.Aspects.ActionAspects
{
    /// <summary>
    /// Changes a capturable's fog of war on a scene action.
    /// </summary>
    public interface IActionOnCapturableFogChangeAspect : IAspect
    {
    }
}
