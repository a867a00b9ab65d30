namespace Core.GameLogic.Aspects.SpawnAspects
{
    /// <summary>
    /// Spawns objects by the rules of its config.
    /// </summary>
    public interface ISpawnAspect : IAspect
    {
    }
}
