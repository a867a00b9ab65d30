using Core.Battlegrounds;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Aspects.Configs.FogChangeActionAspects;

namespace Core.GameLogic.Aspects.ActionAspects
{
  /// <summary>
  /// Holds no state, so Release has nothing to free.
  /// </summary>
  public class ActionOnCapturableFogChangeAspect : BaseAspect, IActionOnCapturableFogChangeAspect
  {
    public override void Release()
    {
      
    }
  }
}
