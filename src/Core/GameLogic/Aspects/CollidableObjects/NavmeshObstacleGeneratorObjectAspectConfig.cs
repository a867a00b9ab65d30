/*
 * Settings asset for the navmesh obstacle aspect: shape and size, carving, default enabled state,
 * and whether state changes are applied locally.
 */
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.GameLogic.Aspects.CollidableObjects
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "NavmeshObstacleGeneratorObjectAspectConfig", menuName = "Configs/AspectConfigs/CollidableConfigs/NavmeshObstacleGeneratorObjectAspectConfig")]
    public class NavmeshObstacleGeneratorObjectAspectConfig : AspectConfigBase<INavmeshObstacleGeneratorObjectAspect, NavMeshObstacleGeneratorObjectAspect>
    {
        /// <summary>
        /// When true, the aspect stores state changes without applying them to the obstacle.
        /// </summary>
        public bool IsNetworked; 
        public CollidersTypes ShapeType;
        /// <summary>
        /// Center and Size are read for a box shape, Radius and Height for a capsule.
        /// </summary>
        public Vector3 Center;
        public Vector3 Size;
        [Header("Capsule Collider properties")]
        public float Radius;
        public float Height;

        public bool UseCarve;
        public bool DefaultState = true;
    }
}
