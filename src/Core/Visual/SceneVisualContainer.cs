using System;
using UnityEngine;

namespace Core.Visual
{
    /// <summary>
    /// The visuals tied to scenes: prefabs listed in the SceneVisualContainerConfig asset, which is
    /// loaded from the resources on first use.
    /// </summary>
    public static class SceneVisualContainer
    {
        private const string CONFIG_PATH = "SceneVisualContainerConfig";

        private static SceneVisualContainerConfig config;

        /// <summary>
        /// The listed prefab with that name; null when there is no such prefab or no config.
        /// </summary>
        public static GameObject GetPrefab(string prefabName)
        {
            if (config == null)
            {
                config = Resources.Load<SceneVisualContainerConfig>(CONFIG_PATH);
            }

            if (config == null || config.Prefabs == null)
            {
                return null;
            }

            return Array.Find(config.Prefabs, prefab => prefab != null && prefab.name == prefabName);
        }
    }
}
