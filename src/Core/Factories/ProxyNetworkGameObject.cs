/*
 * Wraps a pooled INetworkGameObject behind a proxy that other code can keep while the real object
 * goes into and out of the cache. Most members forward to ReferenceObject, and when it is null
 * they return a neutral value or do nothing. Before the factory detaches the real object,
 * PreReleaseCache copies its position, config and user ID into a storage object, so those three
 * still answer after release. Equality treats the proxy and its current target as the same object.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Behaviours;
using Core.GameLogic.GameObjects;
using Core.GameLogic.Guns;
using Core.GameLogic.Morphing;
using Core.Groups;
using Core.Visual;
using Scripts.Core.GameLogic.Aspects.Conditions;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.Factories
{
    /// <summary>
    /// Snapshot read only while the proxy has no target; UserId stays -1 and the other fields are
    /// unset until the first PreReleaseCache.
    /// </summary>
    internal class ProxyNetworkGameObjectStorage
    {
        public short UserId { get; set; } = -1;
        public Vector3 Position { get; set; }
        public GameObjectConfig GameObjectConfig { get; set; }
    }
    
    
    public class ProxyNetworkGameObject : ProxyObject<INetworkGameObject>, INetworkGameObject
    {
        private readonly ProxyNetworkGameObjectStorage objectStorage = new ProxyNetworkGameObjectStorage();

        public GameObject gameObject => ReferenceObject?.gameObject;
        public Transform transform => ReferenceObject?.transform;
        
        /// <summary>
        /// Prefers the live object's config and falls back to the snapshot.
        /// </summary>
        public GameObjectConfig GameObjectConfig => 
            ReferenceObject?.GameObjectConfig ??
            objectStorage.GameObjectConfig;

        public bool IsMorphingStackNotEmpty()
        {
            // Needs an attached target; with none this throws NullReferenceException.
            return ReferenceObject.IsMorphingStackNotEmpty();
        }

        /// <summary>
        /// Handlers go straight to the current target and are dropped when there is none. They are
        /// not moved when ReferenceObject changes, so handlers added while detached are lost.
        /// </summary>
        public event Action<IGameObject, bool, float> OnMorphedTo
        {
            add
            {
                if (ReferenceObject == null)
                    return;

                ReferenceObject.OnMorphedTo += value;
            }
            remove
            {
                if (ReferenceObject == null)
                    return;

                ReferenceObject.OnMorphedTo -= value;
            }
        }

        public event Action<bool> OnPreMorph
        {
            add
            {
                if (ReferenceObject == null)
                    return;

                ReferenceObject.OnPreMorph += value;
            }
            remove
            {
                if (ReferenceObject == null)
                    return;

                ReferenceObject.OnPreMorph -= value;
            }
        }
        
        
        public float MorphingTime
        {
            get { return ReferenceObject?.MorphingTime ?? 0.0f; }
            set
            {
                if (ReferenceObject != null)
                    ReferenceObject.MorphingTime = value;
            }
        }
        
        public float StartMorphTime
        {
            get { return ReferenceObject?.StartMorphTime ?? 0.0f; }
            set
            {
                if (ReferenceObject != null)
                    ReferenceObject.StartMorphTime = value;
            }
        }

        /// <summary>
        /// A detached proxy reports DisableInCache, the type GameObjectsCache pools.
        /// </summary>
        public CacheObjectReceiveType CacheObjectReceiveType => 
            ReferenceObject?.CacheObjectReceiveType 
            ?? CacheObjectReceiveType.DisableInCache;

        public Action<bool> NetworkAuthorityChanged
        {
            get { return ReferenceObject?.NetworkAuthorityChanged; }
            set
            {
                if (ReferenceObject != null) 
                    ReferenceObject.NetworkAuthorityChanged = value;
            }
        }

        public uint NetId => ReferenceObject.NetId;

        public short UserId
        {
            // While detached, reads come from the snapshot but writes are refused and logged, so
            // the snapshot changes only in PreReleaseCache.
            get { return ReferenceObject?.UserId ?? objectStorage.UserId; }

            set
            {
                if(ReferenceObject != null)
                    ReferenceObject.UserId = value;
                else
                    Debug.LogError("Setting proxy UserId when ReferenceObject not exist!");
            }
        }
        
        public Action<IGameObject> OnDestroyGameObject
        {
            get => ReferenceObject?.OnDestroyGameObject;
            set
            {
                if (ReferenceObject != null)
                    ReferenceObject.OnDestroyGameObject = value;
            }
        }

        /// <summary>
        /// A proxy without a target counts as destroyed, so holders of a proxy to a pooled object
        /// see it as gone.
        /// </summary>
        public bool IsDestroyed => ReferenceObject == null || ReferenceObject.IsDestroyed;

        public NetworkIdentity NetworkIdentity
        {
            get => ReferenceObject?.NetworkIdentity;
            set
            {
                if (ReferenceObject != null)
                    ReferenceObject.NetworkIdentity = value;
            }
        }
        
        public List<ObjectGroup> AdditiveGroups => ReferenceObject?.AdditiveGroups;
        public List<ObjectGroup> GetGroups      => ReferenceObject?.GetGroups;
        public IGameObject LastHitSource { get => ReferenceObject?.LastHitSource; set => ReferenceObject.LastHitSource = value; }

        public bool BelongsToUser
        {
            get => ReferenceObject.BelongsToUser;
            set
            {
                if (ReferenceObject != null)
                    ReferenceObject.BelongsToUser = value;
            }
        }

        public Action<bool> OnChangeBelongToUser
        {
            get => ReferenceObject?.OnChangeBelongToUser;
            set
            {
                if (ReferenceObject != null)
                    ReferenceObject.OnChangeBelongToUser = value;
            }
        }
        
        public IVisualTransform VisualRootTransform => ReferenceObject?.VisualRootTransform;
        public Collider         Collider            => ReferenceObject?.Collider;
        /// <summary>
        /// Calls are expected on the target itself; each call through the proxy logs an error and
        /// then still forwards.
        /// </summary>
        public void Initialize(GameObjectConfig config)
        {
            Debug.LogError("Кто-то вызвал Initialize у прокси, а не у самого обьекта. Это легитимно?");
            ReferenceObject.Initialize(config);
        }


        public void AddObjectOverriders(IEnumerable<IObjectOverridePair> overrides)
        {
            ReferenceObject?.AddObjectOverriders(overrides);
        }

        public TObj GetOverrideForObject<TObj>(TObj obj) where TObj : UnityEngine.Object
        {
            // Override lookup works only when the target also implements IOverridersContainer;
            // otherwise it returns null.
            var referenceObject = ReferenceObject as IOverridersContainer;
            return referenceObject == null ? null : referenceObject.GetOverrideForObject<TObj>(obj);
        }

        /// <summary>
        /// Live position while attached, otherwise the position captured at the last release.
        /// </summary>
        public Vector3 Position => 
            ReferenceObject?.transform.position ?? 
            objectStorage.Position;

        public void AddConditionMonitorAction(IConditionMonitor conditionMonitor, IAction action, bool status, bool oneUse)
        {
            ReferenceObject?.AddConditionMonitorAction(conditionMonitor, action, status, oneUse);
        }

        public void AddConditionMonitorActions(IConditionMonitor conditionMonitor, List<IAction> actions, bool status, bool oneUse)
        {
            ReferenceObject?.AddConditionMonitorActions(conditionMonitor, actions, status, oneUse);
        }

        public void RemoveConditionMonitor(IConditionMonitor conditionMonitor)
        {
            ReferenceObject?.RemoveConditionMonitor(conditionMonitor);
        }

        public TAspect GetActiveAspect<TAspect>() where TAspect : IAspect
        {
            return ReferenceObject == null ? default(TAspect) : ReferenceObject.GetActiveAspect<TAspect>();
        }

        public bool IHaveAspect<TAspect>() where TAspect : IAspect
        {
            return ReferenceObject?.IHaveAspect<TAspect>() ?? false;
        }

        public void SetActiveAspect(Type interfaceType, Type realisationType)
        {
            ReferenceObject?.SetActiveAspect(interfaceType, realisationType);
        }

        public TAspectRealization SetActiveAspect<TAspect, TAspectRealization>()
            where TAspect : IAspect
            where TAspectRealization : TAspect, new()
        {
            return ReferenceObject == null ? default(TAspectRealization) : ReferenceObject.SetActiveAspect<TAspect, TAspectRealization>();
        }

        public void SendToCache()
        {
            // A detached proxy has nothing to send; the call is logged and otherwise ignored.
            if (ReferenceObject == null)
                Debug.Log("Для прокси IGameObject был вызван SendToCache, когда обьект уже в кеше. Потенциальное место ошибки!");
            
            ReferenceObject?.SendToCache();
        }

        /// <summary>
        /// Returns 0 when detached.
        /// </summary>
        public int GetInstanceID() => ReferenceObject?.GetInstanceID() ?? 0;
        
        public void InitializeCache()
        {
            Debug.LogError("Кто-то вызвал InitializeCache у прокси, а не у самого обьекта. Это легитимно?");
            ReferenceObject?.InitializeCache();
        }

        public void ReleaseCache()
        {
            Debug.LogError("Кто-то вызвал ReleaseCache у прокси, а не у самого обьекта. Это легитимно?");
            ReferenceObject?.ReleaseCache();
        }

        /// <summary>
        /// Must run while the target is still attached: ProxyNetworkObjectFactory.SendToCache calls
        /// it just before pooling the object and clearing ReferenceObject. A null target returns
        /// early and keeps the previous snapshot.
        /// </summary>
        public override void PreReleaseCache()
        {
            if (ReferenceObject == null)
            {
                Debug.LogError("Нулевой ReferenceObject в PreReleaseCache. Очень странно!");
                return;
            }
            
            objectStorage.Position = ReferenceObject.transform.position;
            objectStorage.GameObjectConfig = ReferenceObject.GameObjectConfig;
            objectStorage.UserId = ReferenceObject.UserId;
        }

        
        
        protected override INetworkGameObject GetSelfInterface()
        {
            return this;
        }

        public bool Equals(IGameObject other)
        {
            // Reference comparison: true for the proxy itself or the object it wraps now, so
            // equality with the raw object ends once the proxy is detached.
            return other == this || other == ReferenceObject;
        }

        public bool Equals(INetworkGameObject other)
        {
            return other == this || other == ReferenceObject;
        }

        public override bool Equals(object obj)
        {
            var an = obj as IGameObject;
            if (an == null) return false;

            return Equals(an);
        }

        /// <summary>
        /// The hash is the proxy's own object hash and does not change when the target does.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public void SetMorphStack(Stack<MorphingObject> stack, float startMorphingTime, float morphingTime)
        {
            ReferenceObject?.SetMorphStack(stack, startMorphingTime, morphingTime);
        }

        public IGameObject Morph(GameObjectConfig to, float time, MorphOption migrationOptions)
        {
            // Returns null when detached.
            return ReferenceObject?.Morph(to, time, migrationOptions);
        }

        /// <summary>
        /// When the target reports no change, the proxy is returned instead of the raw target, so
        /// callers keep holding the proxy; a detached proxy returns itself.
        /// </summary>
        public IGameObject DeMorph()
        {
            if (ReferenceObject == null)
                return this;
            
            var unMorph = ReferenceObject?.DeMorph();
            if (object.Equals(unMorph, ReferenceObject))
                unMorph = this;

            return unMorph;
        }
    }
}
