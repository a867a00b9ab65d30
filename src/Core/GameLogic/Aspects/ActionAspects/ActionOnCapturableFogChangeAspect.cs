/*
 * Aspect type for the IActionOnCapturableFogChangeAspect interface; its Release does no work.
 */
using Core.GameLogic.Aspects.Configs;

namespace Core.GameLogic.Aspects.ActionAspects
{
  public class ActionOnCapturableFogChangeAspect : BaseAspect, IActionOnCapturableFogChangeAspect
  {
    public override void Release()
    {
      
    }
  }
}
