namespace Core.GameLogic.Aspects.ActionAspects
{
    /// <summary>
    /// Changes whether a bridge collides on a scene action.
    /// </summary>
    public interface IChangeBridgeCollidableAspect : IAspect
    {
    }
}
