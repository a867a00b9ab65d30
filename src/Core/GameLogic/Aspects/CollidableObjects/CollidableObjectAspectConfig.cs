/*
 * Serialized settings asset for the collidable object aspect: collider shape and dimensions,
 * trigger flag, and Rigidbody parameters.
 */
using Core.ComplexValue;
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.GameLogic.Aspects.CollidableObjects
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "CollidableObjectAspect", menuName = "Configs/AspectConfigs/CollidableConfigs/CollidableObjectAspect")]
    public class CollidableObjectAspectConfig : AspectConfigBase<ICollidableObjectAspect, CollidableObjectAspect>
    {
        /// <summary>
        /// Selects which fields are read. Box uses Center and Size; capsule uses Center, Radius and
        /// Height; sphere uses Center and Radius; mesh uses MeshOfCollider.
        /// </summary>
        public CollidersTypes ColliderType;
        public bool IsTrigger;
        public Vector3 Center;
        public Vector3 Size;
        [Header("Capsule Collider properties")]
        public float Radius;
        public float Height;
        [Header("Mesh Collider properties")]
        public Mesh MeshOfCollider;
        [Header("Rigidbody properties")]
        public bool IsNeedUseRigidbody;
        public bool IsKinematic = false;
        public bool DefaultState = true;
        public float Mass = 1;
        public bool UseGravity = true;
        public bool FreezeRotation = true;

        public ComplexFloatData RadiusData = new ComplexFloatData();
    }
}
