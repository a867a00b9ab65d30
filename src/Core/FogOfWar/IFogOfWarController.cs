using System;
using UnityEngine;

namespace Core.FogOfWar
{
    /// <summary>
    /// The fog of war of a level (see FogOfWarController): its grid, revealers and dynamic areas.
    /// </summary>
    public interface IFogOfWarController
    {
        int LevelWidth { get; }
        int LevelHeight { get; }
        Vector3 FogOffset { get; }
        Vector3 FogCenter { get; }
        /// <summary>
        /// Grid cells per world unit.
        /// </summary>
        float FogScale { get; }
        Team LocalUserTeam { get; }

        event Action OnFogOfWarUpdated;

        Color32[] GetFogOfWarColor(Team forTeam);
        bool IsRevealed(Vector3 position);

        void AddRevealer(Revealer revealer);
        void RemoveRevealer(Revealer revealer);

        void AddFogOfWarDynamicArea(IFogOfWarDynamicArea area);
        void RemoveFogOfWarDynamicArea(IFogOfWarDynamicArea area);
    }
}
