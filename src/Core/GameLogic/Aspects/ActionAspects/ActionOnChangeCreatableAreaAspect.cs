/*
 * Aspect type for IChangeCreatableAreaTeamActionAspect; its Release does no work.
 */
namespace Core.GameLogic.Aspects.ActionAspects
{
  public class ActionOnChangeCreatableAreaAspect : BaseAspect, IChangeCreatableAreaTeamActionAspect
  {
    public override void Release()
    {
    }
  }
}
