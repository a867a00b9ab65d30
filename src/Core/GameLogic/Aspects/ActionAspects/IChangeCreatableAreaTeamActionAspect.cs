namespace Core.GameLogic.Aspects.ActionAspects
{
    /// <summary>
    /// Changes a creatable area's team on a scene action.
    /// </summary>
    public interface IChangeCreatableAreaTeamActionAspect : IAspect
    {
    }
}
