/*
 * Marker interface plus an abstract base that tags visual aspect configs while inheriting aspect
 * creation unchanged from AspectConfigBase.
 */
namespace Core.GameLogic.Aspects.Configs
{
  public interface IBaseVisualAspectConfig
  {
  }

  public abstract class BaseVisualAspectConfig<TAspectInterface, TAspectRealization> :
    AspectConfigBase<TAspectInterface, TAspectRealization>, IBaseVisualAspectConfig
    where TAspectInterface : IAspect
    where TAspectRealization : UnityEngine.MonoBehaviour, IAspect
  {
    
  }
}
