/*
 * Asset form of a fog-of-war dynamic area: its type, teams and cell indices, returned as they are
 * through the interface.
 */
using UnityEngine;

namespace Core.FogOfWar
{
    [CreateAssetMenu(menuName = "Configs/FogOfWar/FogOfWarDynamicAreaConfig", fileName = "FogOfWarDynamicAreaConfig")]
    [System.Serializable]
    public class FogOfWarDynamicAreaConfig : ScriptableObject, IFogOfWarDynamicArea
    {
        [SerializeField] public FogOfWarDynamicAreaType AreaType;
        [SerializeField] public Team[] ForTeams;

        /// <summary>
        /// Hidden in the Inspector; the controller reads these as flat team-map indices.
        /// </summary>
        [SerializeField, HideInInspector] public int[] Coordinates;

        public FogOfWarDynamicAreaType Type => AreaType;

        public Team[] GetTeams()
        {
            return ForTeams;
        }

        public int[] GetCoordinates()
        {
            return Coordinates;
        }
    }
}
