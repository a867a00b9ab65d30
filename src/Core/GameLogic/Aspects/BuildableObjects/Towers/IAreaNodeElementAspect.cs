namespace Core.GameLogic.Aspects.BuildableObjects.Towers
{
    /// <summary>
    /// A node of a buildable towers area.
    /// </summary>
    public interface IAreaNodeElementAspect : IAspect
    {
    }
}
