namespace Core.GameLogic.Aspects.ArrowsHelper
{
    /// <summary>
    /// Shows the local player an arrow pointing the way to the owner.
    /// </summary>
    public interface IArrowHelperAspect : IAspect
    {
    }
}
