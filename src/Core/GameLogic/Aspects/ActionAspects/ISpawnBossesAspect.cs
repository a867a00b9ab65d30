namespace Core.GameLogic.Aspects.ActionAspects
{
    /// <summary>
    /// Spawns bosses on a scene action.
    /// </summary>
    public interface ISpawnBossesAspect : IAspect
    {
    }
}
