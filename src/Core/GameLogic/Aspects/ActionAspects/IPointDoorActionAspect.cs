namespace Core.GameLogic.Aspects.ActionAspects
{
    /// <summary>
    /// Opens or closes a point's door on a scene action.
    /// </summary>
    public interface IPointDoorActionAspect : IAspect
    {
    }
}
