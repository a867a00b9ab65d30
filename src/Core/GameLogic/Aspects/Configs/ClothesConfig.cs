/*
 * Abstract union config whose every subclass must supply a PlayFab id.
 */
namespace Core.GameLogic.Aspects.Configs
{
  public abstract class ClothesConfig : UnionConfig, IPlayfabIdConfig
  {
    public abstract string PlayFabId { get; }
  }
}
