using System;
using System.Collections.Generic;
using Core.Factories;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Behaviours;
using Core.GameLogic.Morphing;
using Core.Groups;
using Core.Visual;
using Scripts.Core.GameLogic.Aspects.Conditions;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.GameLogic.GameObjects
{
    /// <summary>
    /// Core game object contract: Unity behaviour, aspects, morphing, caching, groups and overrides
    /// in one type.
    /// </summary>
    public interface IGameObject : IMonoBehaviour, IEquatable<IGameObject>, IHasMorphing, IUseCache, IHasInstanceID, IOverridersContainer, IGroupHolder, IConditionMonitorHolder
    {
        GameObjectConfig GameObjectConfig { get; }
        void Initialize(GameObjectConfig config);
        /// <summary>
        /// A short user id, so ids must fit in 16 bits.
        /// </summary>
        short UserId { get; set; }
        Action<IGameObject> OnDestroyGameObject { get; set; }
        bool IsDestroyed { get; }

        /// <summary>
        /// Changes are reported through OnChangeBelongToUser.
        /// </summary>
        bool BelongsToUser { get; set; }
        Action<bool> OnChangeBelongToUser { get; set; }

        IVisualTransform VisualRootTransform { get; }

        /// <summary>
        /// World position of the object.
        /// </summary>
        Vector3 Position { get; }

        /// <summary>
        /// Groups added at run time on top of the config's groups (see GetGroups).
        /// </summary>
        List<ObjectGroup> AdditiveGroups { get; }

        /// <summary>
        /// The object that hit this one last: the killer that the death event names.
        /// </summary>
        IGameObject LastHitSource { get; set; }

        /// <summary>
        /// Gets the aspect implementation that is currently active.
        /// </summary>
        TAspect GetActiveAspect<TAspect>() where TAspect : IAspect;
        bool IHaveAspect<TAspect>() where TAspect : IAspect;
        /// <summary>
        /// Non-generic form for types known only at runtime.
        /// </summary>
        void SetActiveAspect(Type interfaceType, Type realisationType);
        /// <summary>
        /// The realization must implement the aspect and have a parameterless constructor, since it
        /// is created with new.
        /// </summary>
        TAspectRealization SetActiveAspect<TAspect, TAspectRealization>() where TAspect : IAspect where TAspectRealization : TAspect, new();

        /// <summary>
        /// Returns the object to the cache for reuse.
        /// </summary>
        void SendToCache();

        Collider Collider { get; }
    }

    /// <summary>
    /// A game object with a UNET identity and authority events.
    /// </summary>
    public interface INetworkGameObject : IGameObject, IEquatable<INetworkGameObject>
    {
        NetworkIdentity NetworkIdentity { get; set; }
        uint NetId { get; }
        /// <summary>
        /// Raised with the new authority flag.
        /// </summary>
        Action<bool> NetworkAuthorityChanged { get; set; }
    }
}
