/*
 * Asset created from the Configs menu that pairs ICollidableObjectAspect with
 * TutorialCollidableObjectAspect. It holds the collider type, trigger flag, centre and size,
 * capsule and mesh properties, and optional rigidbody settings.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.CollidableObjects;
using Core.GameLogic.Aspects.Configs;
using UnityEngine;


namespace ClientSideTutorials.Aspects
{
    [CreateAssetMenu(fileName = "TutorialCollidableObjectAspectConfig", menuName = "Configs/AspectConfigs/CollidableConfigs/TutorialCollidableObjectAspectConfig")]
    [System.Serializable]
    public class TutorialCollidableObjectAspectConfig : AspectConfigBase<ICollidableObjectAspect, TutorialCollidableObjectAspect>
    {
        public CollidersTypes ColliderType;
        public bool IsTrigger;
        public Vector3 Center;
        public Vector3 Size;
        
        /// <summary>
        /// Headers only group fields in the Inspector; Radius and Height fall under the capsule
        /// heading, MeshOfCollider under the mesh one.
        /// </summary>
        [Header("Capsule Collider properties")]
        public float Radius;
        public float Height;
        
        [Header("Mesh Collider properties")] 
        public Mesh MeshOfCollider;
        
        [Header("Rigidbody properties")]
        public bool IsNeedUseRigidbody;
        /// <summary>
        /// Defaults for a new asset: mass 1, gravity on, rotation frozen.
        /// </summary>
        public float Mass = 1;
        public bool UseGravity = true;
        public bool FreezeRotation = true;
    }
}
