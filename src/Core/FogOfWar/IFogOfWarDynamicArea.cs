namespace Core.FogOfWar
{
    /// <summary>
    /// Fog grid cells that block vision or are always visible for some teams while the area is
    /// active.
    /// </summary>
    public interface IFogOfWarDynamicArea
    {
        FogOfWarDynamicAreaType Type { get; }
        Team[] GetTeams();
        /// <summary>
        /// Indices of the grid cells in the area.
        /// </summary>
        int[] GetCoordinates();
    }
}
