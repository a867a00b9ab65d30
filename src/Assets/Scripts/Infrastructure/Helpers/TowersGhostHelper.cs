using System.Linq;
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Assets.Scripts.Infrastructure.Helpers
{
    /// <summary>
    /// Builds the see-through preview of a tower that follows a drag before the tower is bought.
    /// Only one ghost exists at a time.
    /// </summary>
    public class TowersGhostHelper
    {
        private static TowersGhostHelper instance;

        public static TowersGhostHelper Instance => instance ?? (instance = new TowersGhostHelper());

        private GameObject ghost;

        /// <summary>
        /// The tower of the last ghost asked for, kept after the ghost is hidden.
        /// </summary>
        public GameObjectConfig LastTowerType { get; private set; }

        /// <summary>
        /// Replaces the current ghost with one made of the tower's visual prefabs. Returns null
        /// when the tower config has no tower visual.
        /// </summary>
        public GameObject CreateTowerGhost(GameObjectConfig towerConfig)
        {
            HideTowerGhost();
            LastTowerType = towerConfig;

            var visualConfig = towerConfig.GetAspects()
                .Concat(towerConfig.GetClientAspects())
                .Select(container => container.AspectConfig)
                .OfType<TowerVisualAspectConfig>()
                .FirstOrDefault();

            if (visualConfig == null)
            {
                Core.Debug.LogError("Tower has no visual for a ghost: " + towerConfig.UniqueId);
                return null;
            }

            ghost = new GameObject("TowerGhost-" + towerConfig.UniqueId);
            foreach (var prefab in visualConfig.ObjectsForInstantiate)
            {
                Object.Instantiate(prefab, ghost.transform, false);
            }

            return ghost;
        }

        public void HideTowerGhost()
        {
            if (ghost != null)
            {
                Object.Destroy(ghost);
                ghost = null;
            }
        }
    }
}
