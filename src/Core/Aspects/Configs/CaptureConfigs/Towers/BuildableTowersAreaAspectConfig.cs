/*
 * Asset type pairing the buildable object aspect interface with the towers-area implementation,
 * holding grid cell size and ray settings.
 */
using Core.GameLogic.Aspects.BuildableObjects;
using Core.GameLogic.Aspects.BuildableObjects.Towers;
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Aspects.Configs.CaptureConfigs.Towers
{
    [CreateAssetMenu(menuName = "Configs/AspectConfigs/BuildableAreas/BuildableTowersAreaAspect",
        fileName = "BuildableTowersAreaAspect")]
    [System.Serializable]
    public class BuildableTowersAreaAspectConfig : AspectConfigBase<IBuildableObjectAspect,
        BuildableTowersAreaAspect>
    {
        /// <summary>
        /// Defaults for new assets; values saved in an asset replace them when Unity deserializes
        /// it.
        /// </summary>
        public BuildableTowersAreaAspectConfig()
        {
            // The Vector3 converts implicitly to Vector2 (6, 6), dropping z.
            CellSize = new Vector3(6f, 6f);
            CellSizeMofificator = 0.393701f;
            RayLenght = 10f;
        }

        public Vector2 CellSize;
        public float CellSizeMofificator;
        public float RayLenght;
    }
}
