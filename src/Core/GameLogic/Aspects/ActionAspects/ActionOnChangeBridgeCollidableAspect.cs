/*
 * Aspect type for the IChangeBridgeCollidableAspect interface; its Release does no work.
 */
using Core.GameLogic.Aspects.Configs;

namespace Core.GameLogic.Aspects.ActionAspects
{
  public class ActionOnChangeBridgeCollidableAspect : BaseAspect, IChangeBridgeCollidableAspect
  {
    public override void Release()
    {
    }
  }
}
