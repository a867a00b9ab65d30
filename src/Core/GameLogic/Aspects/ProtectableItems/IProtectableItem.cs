namespace Core.GameLogic.Aspects.ProtectableItems
{
    /// <summary>
    /// An item that its team protects.
    /// </summary>
    public interface IProtectableItem : IAspect
    {
    }
}
