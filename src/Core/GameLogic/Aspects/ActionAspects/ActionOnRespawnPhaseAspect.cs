/*
 * Aspect type for IRespawnPhaseActionAspect; its Release does no work.
 */
using Core.GameLogic.GameObjects;

namespace Core.GameLogic.Aspects.ActionAspects
{
  public class ActionOnRespawnPhaseAspect : BaseAspect, IRespawnPhaseActionAspect
  {
    public override void Release()
    {
    }
  }
}
