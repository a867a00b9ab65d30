namespace Core.FogOfWar
{
    /// <summary>
    /// The layers of the fog grid that the editor paints; each keeps its data in colour channels
    /// of the grid's pixels.
    /// </summary>
    public enum FogOfWarAreas
    {
        StaticBlockers,
        LevelHeight,
        Bushes,
        DynamicAreas
    }
}
