/*
 * Declares the collision aspect, which exposes a collider, a rigidbody, an on/off state with its
 * callback, and a callback naming the object and collider of each collision change. An enum of
 * collider shapes is declared alongside it.
 */
using System;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Aspects.CollidableObjects
{
    public interface ICollidableObjectAspect : IAspect, IReleasable
    {
        bool State { get; }
        Action<bool> OnStateChanged { get; set; }
        Collider Collider { get; }
        Rigidbody Rigidbody { get; }
        Action<IGameObject, Collider> OnCollisionChanged { get; set; }

    }

    public enum CollidersTypes
    {
        BoxCollider  = 0,
        SphereCollider = 10,
        CapsuleCollider = 20,
        MeshCollider = 30,
    }
}
