
/*
 * Aspect type for IPointDoorActionAspect; its Release does no work.
 */
namespace Core.GameLogic.Aspects.ActionAspects
{
  public class ActionOnPointDoorAspect : BaseAspect, IPointDoorActionAspect
  {
    public override void Release()
    {
    }
  }
}
