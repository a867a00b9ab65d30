using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.GameLogic.Aspects.CollidableObjects
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "CollidableTransitiveObjectAspect", menuName = "Configs/AspectConfigs/CollidableConfigs/CollidableTransitiveObjectAspect")]
    public class CollidableTransitiveObjectAspectConfig : AspectConfigBase<ICollidableTransitiveObjectAspect, CollidableTransitiveObjectAspect>
    {
        /// <summary>
        /// Name of the generated child object holding the blocker collider.
        /// </summary>
        public string Name = "CollidableObject";
        /// <summary>
        /// World position and Euler rotation of the child object, and its box collider's centre
        /// and size.
        /// </summary>
        public Vector3 SpawnPosition;
        public Vector3 SpawnRotation;
        public Vector3 ColliderCenter;
        public Vector3 ColliderSize;
        /// <summary>
        /// If any one condition holds for an object, its collider ignores the blocker; an empty
        /// array blocks everything.
        /// </summary>
        public ConditionConfig[] ExcludingConditions;
    }
}
