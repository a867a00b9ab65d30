/*
 * Adds a physics collider, and optionally a rigidbody, to the owning game object from its config
 * when the aspect starts, and removes the collider on release. StartAspect first has
 * GenerateCollider build and size one collider of the configured kind, then applies the trigger
 * flag. It then either reuses or adds a Rigidbody and applies mass, gravity, interpolation and
 * rotation freezing, or destroys a rigidbody it already holds.
 */
using System;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.CollidableObjects;
using Core.GameLogic.Behaviours;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace ClientSideTutorials.Aspects
{
    public class TutorialCollidableObjectAspect : BaseAspect, ICollidableObjectAspect
    {
        private TutorialCollidableObjectAspectConfig Config => GetConfig<TutorialCollidableObjectAspectConfig>();

        public Collider Collider { get; private set; }

        private Rigidbody selfRigidbody;
        public Rigidbody Rigidbody => selfRigidbody;
        public bool State { get; private set; }
        public bool IsTrigger { get; private set; }

        public override void StartAspect()
        {
            Collider = GenerateCollider();
            Collider.isTrigger = Config.IsTrigger;

            if (Config.IsNeedUseRigidbody)
            {
                var rigidbody = gameObject.GetComponent<Rigidbody>();
                // On a first start selfRigidbody is still null, so any Rigidbody already on the
                // object logs an error naming the object. On a later start the aspect's own
                // rigidbody matches and nothing is logged.
                if (rigidbody != null && rigidbody != selfRigidbody)
                {
                    Debug.LogError($"Кто-то добавил ригидбоди обьекту не через аспект! обьект: {name}");
                }

                // A rigidbody found on the object is adopted even after the error, so the config
                // is applied to it rather than adding a second one.
                selfRigidbody = rigidbody;
                if (selfRigidbody == null)
                {
                    selfRigidbody = gameObject.AddComponent<Rigidbody>();
                }

                selfRigidbody.mass = Config.Mass;
                selfRigidbody.useGravity = Config.UseGravity;
                // Interpolation smooths the rendered motion between physics steps.
                selfRigidbody.interpolation = RigidbodyInterpolation.Interpolate;
                // This is only ever set to true, so with FreezeRotation off an adopted rigidbody
                // keeps whatever freeze setting it already had.
                if (Config.FreezeRotation)
                {
                    selfRigidbody.freezeRotation = true;
                }
            }
            else
            {
                // Only a rigidbody this aspect holds is removed; one added to the object by other
                // code is not looked up here.
                if (selfRigidbody)
                {
                    Destroy(selfRigidbody);
                    selfRigidbody = null;
                }
            }
        }

        #region IMPLEMENTATION OF ICollidableObjectAspect

        public Action<bool> OnStateChanged { get; set; }
        public Action<IGameObject, Collider> OnCollisionChanged { get; set; }

        /// <summary>
        /// Each call adds a new component, and Release destroys the one kept in Collider. Box uses
        /// Center and Size, capsule uses Center, Radius and Height, sphere uses Center and Radius,
        /// and mesh uses only MeshOfCollider.
        /// </summary>
        private Collider GenerateCollider()
        {
            switch (Config.ColliderType)
            {
                case CollidersTypes.BoxCollider:
                    var boxCollider = gameObject.AddComponent<BoxCollider>();
                    boxCollider.center = Config.Center;
                    boxCollider.size = Config.Size;
                    return boxCollider;

                case CollidersTypes.CapsuleCollider:
                    var capsuleCollider = gameObject.AddComponent<CapsuleCollider>();
                    capsuleCollider.center = Config.Center;
                    capsuleCollider.radius = Config.Radius;
                    capsuleCollider.height = Config.Height;

                    return capsuleCollider;

                case CollidersTypes.SphereCollider:
                    var sphereCollider = gameObject.AddComponent<SphereCollider>();
                    sphereCollider.center = Config.Center;
                    sphereCollider.radius = Config.Radius;
                    return sphereCollider;

                case CollidersTypes.MeshCollider:
                    var meshCollider = gameObject.AddComponent<MeshCollider>();
                    meshCollider.sharedMesh = Config.MeshOfCollider;
                    return meshCollider;

                // An unknown collider type logs the owner's name and yields no collider.
                default:
                    Debug.LogError("Can't create collider for gameobject " + ((IMonoBehaviour)Owner).gameObject.name + "!");
                    return null;
            }
        }
        #endregion

        /// <summary>
        /// Only the collider is destroyed; a rigidbody stays on the object.
        /// </summary>
        public override void Release()
        {
            if (Collider != null)
            {
                Destroy(Collider);
                Collider = null;
            }
        }
    }
}
