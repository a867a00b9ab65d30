namespace Core.GameLogic.Aspects.ActionAspects
{
    /// <summary>
    /// Changes the respawn phase on a scene action.
    /// </summary>
    public interface IRespawnPhaseActionAspect : IAspect
    {
    }
}
