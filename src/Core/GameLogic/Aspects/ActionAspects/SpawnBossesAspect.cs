/*
 * Aspect for ISpawnBossesAspect whose config is fetched through GetConfig on every read of
 * aspectConfig; Release does no work.
 */
using Core.GameLogic.Aspects.SceneUsersAspects.SpawnBosses;

namespace Core.GameLogic.Aspects.ActionAspects
{
  public class SpawnBossesAspect : BaseAspect, ISpawnBossesAspect
  {
    private SpawnBossesAspectConfig aspectConfig => GetConfig<SpawnBossesAspectConfig>();

    public override void Release()
    {
    }
  }
}
