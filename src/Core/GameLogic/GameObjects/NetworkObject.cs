/*
 * Client-side networked game object that builds its behaviour from aspect components listed in its
 * GameObjectConfig and keeps at most one active realisation per aspect interface. The active
 * realisation can be switched locally or by a ClientRpc that carries a byte index into the network
 * aspect configs. Its first state arrives through OnDeserialize, which reads ids and a pose and
 * then either initializes the object or parks it back in the cache. Pooled reuse runs through
 * InitializeCache and ReleaseCache, which activate or deactivate it and register or unregister it
 * with the mode's ObjectsContainer. Outside code gets a ProxyNetworkGameObject wrapper instead of
 * the component itself; equality and hashing go through that proxy, and the proxy is unlinked on
 * release or destroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Factories;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.CollidableObjects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Behaviours;
using Core.GameLogic.Morphing;
using Core.Groups;
using Core.Visual;
using JetBrains.Annotations;
using Scripts.Core.GameLogic.Aspects.Conditions;
using UnityEngine;
using UnityEngine.Networking;
using UnityHelpers.NetworkExtension;
using static UnityHelpers.NetworkExtension.NetworkCompressionExtensions;

namespace Core.GameLogic.GameObjects
{
    public partial class NetworkObject : NetworkBehaviour,
        IProxyTarget<INetworkGameObject>, INetworkGameObject, IGameObject, IMonoBehaviour, IHasTransform,
        IEquatable<IGameObject>, IHasMorphing, IUseCache, IHasInstanceID, IOverridersContainer, IGroupHolder,
        IConditionMonitorHolder, IEquatable<INetworkGameObject>
    {
        /// <summary>
        /// Backing field of GameObjectConfig. SetConfig fills it only while it is null, so once it
        /// holds a config (from the inspector or a first Initialize), later configs passed to
        /// Initialize are ignored.
        /// </summary>
        [SerializeField] GameObjectConfig gameObjectOverrideConfig;
        [SerializeField] [UsedImplicitly] GameObjectType gameObjectType;

        /// <summary>
        /// Every aspect instance created from the configs, keyed by its concrete runtime type. It
        /// is rebuilt on each InitializeAspects, and Dictionary.Add throws if two configs produce
        /// the same concrete type.
        /// </summary>
        [UsedImplicitly] readonly Dictionary<Type, IAspect> allObjectAspects = new Dictionary<Type, IAspect>();
        /// <summary>
        /// The entries of allObjectAspects that implement INetworkAspect. RemoveOldAspects uses
        /// this map to tell which network components in the hierarchy belong to the current config.
        /// </summary>
        readonly Dictionary<Type, INetworkAspect> networkAspects = new Dictionary<Type, INetworkAspect>();
        /// <summary>
        /// Position in this list is the byte index used by RpcSyncActiveAspect. The sender that
        /// turns configs into indices must therefore use the same order: AspectConfigs first, then
        /// ClientAspectConfigs, skipping null and non-network configs.
        /// </summary>
        readonly List<AspectConfig> networkAspectsConfigs = new List<AspectConfig>();        
        /// <summary>
        /// Reverse lookup for networkAspectsConfigs, from config to its byte index.
        /// </summary>
        readonly Dictionary<AspectConfig, byte> networkAspectsConfigsDictionary = new Dictionary<AspectConfig, byte>();

        /// <summary>
        /// One slot per aspect interface type. A slot holds null while no realisation of that
        /// interface is started. StartAspects fills it and StopAspects empties it.
        /// </summary>
        readonly Dictionary<Type, IAspect> activeAspects = new Dictionary<Type, IAspect>();
        readonly ServiceConditionsMonitors serviceConditionsMonitor = new ServiceConditionsMonitors();
        
        /// <summary>
        /// Maps Unity objects to their replacements. Filled from the config on each Initialize, and
        /// from extra pairs through AddObjectOverriders.
        /// </summary>
        private readonly Dictionary<UnityEngine.Object, UnityEngine.Object>
            objectOverriders = new Dictionary<UnityEngine.Object, UnityEngine.Object>();

        /// <summary>
        /// Extra groups that GetGroups places in front of the config's own groups.
        /// </summary>
        private List<ObjectGroup> additiveGroups = new List<ObjectGroup>();

        ProxyNetworkGameObject proxyObject;
        short userId;
        public float MorphingTime { get; set; }
        public float StartMorphTime { get; set; }
        bool isFirstInitialized;
        bool isInitialized;
        public event Action<IGameObject, bool, float> OnMorphedTo;
        public event Action<bool> OnPreMorph;
        public Vector3 Position => transform.position;
        Stack<MorphingObject> morphingStack;

        /// <summary>
        /// These lists are computed from GameObjectConfig on first access and reused afterwards,
        /// including on every later Initialize of a pooled object.
        /// </summary>
        List<AspectsConfigContainer> cachedAspectConfigs;
        List<AspectsConfigContainer> cachedClientAspectConfigs;
        List<AspectsConfigContainer> cachedServerAspectConfigs;

        List<AspectsConfigContainer> AspectConfigs => cachedAspectConfigs ??
                                                      (cachedAspectConfigs = GameObjectConfig.GetAspects());

        List<AspectsConfigContainer> ClientAspectConfigs => cachedClientAspectConfigs ??
                                                            (cachedClientAspectConfigs = GameObjectConfig
                                                                .GetClientAspects());

        List<AspectsConfigContainer> ServerAspectConfigs => cachedServerAspectConfigs ??
                                                            (cachedServerAspectConfigs = GameObjectConfig
                                                                .GetServerAspects());

        public GameObjectType GameObjectType
        {
            get => gameObjectType;
            set => gameObjectType = value;
        }

        /// <summary>
        /// Creates the proxy lazily. Returns null when the object is already destroyed and has no
        /// proxy, because CreateProxyIfNeed refuses to build one without force.
        /// </summary>
        public INetworkGameObject ProxyObject
        {
            get
            {
                CreateProxyIfNeed(false);
                return proxyObject;
            }
        }

        public short UserId
        {
            get => userId;
            set
            {
                if (userId != value) userId = value;
            }
        }

        /// <summary>
        /// netId is filled only from the initial OnDeserialize state. Zero means it has not been
        /// received yet, which is logged but still returned.
        /// </summary>
        public uint NetId
        {
            get
            {
                if (netId == 0)
                    Debug.LogError(
                        "Net id on client equals null!!! Something must be going wrong!!!");
                return netId;
            }
        }

        public Action<bool> NetworkAuthorityChanged { get; set; }
        public CacheObjectReceiveType CacheObjectReceiveType => GameObjectConfig.CacheObjectReceiveType;
        public Action<IGameObject> OnDestroyGameObject { get; set; }

        uint netId;

        /// <summary>
        /// Unity's implicit bool on gameObject turns false once the Unity object is destroyed. The
        /// flag, in turn, marks a pooled object released through OnDestroyIGameObject.
        /// </summary>
        public bool IsDestroyed
        {
            get => !gameObject || _isDestroyed;
            protected set => _isDestroyed = value;
        }

        public NetworkIdentity NetworkIdentity { get; set; }
        public GameObjectConfig GameObjectConfig
        {
            get => gameObjectOverrideConfig;
            set => gameObjectOverrideConfig = value;
        }

        public Collider Collider => GetActiveAspect<ICollidableObjectAspect>()?.Collider;
        public List<ObjectGroup> AdditiveGroups => additiveGroups;
        public IGameObject LastHitSource { get; set; }

        /// <summary>
        /// With no additive groups this returns a copy of the config groups. Otherwise additive
        /// groups come first. Example: additive [A] and config [B, C] give [A, B, C]. Duplicates
        /// are kept.
        /// </summary>
        public List<ObjectGroup> GetGroups
        {
            get
            {
                if (AdditiveGroups.Count == 0) return GameObjectConfig.GetGroupConfig.Groups.ToList();
                var groups = new List<ObjectGroup>();
                foreach (var additiveGroup in AdditiveGroups)
                {
                    groups.Add(additiveGroup);
                }

                foreach (var groupFromConfig in GameObjectConfig.GetGroupConfig.Groups)
                {
                    groups.Add(groupFromConfig);
                }

                return groups;
            }
        }

        bool belongToUser;

        /// <summary>
        /// Handlers run only when the value really changes, so setting true twice fires once. An
        /// exception from a handler is logged, and the new value is already stored by then.
        /// </summary>
        public bool BelongsToUser
        {
            get => belongToUser;
            set
            {
                var change = belongToUser != value;

                belongToUser = value;

                if (change)
                {
                    try
                    {
                        OnChangeBelongToUser?.Invoke(value);
                    }
                    catch (Exception exception)
                    {
                        Debug.LogError("Проблема на OnChangeBelongToUser: " + exception);
                    }
                }
            }
        }

        public Action<bool> OnChangeBelongToUser { get; set; }
        public Core.Visual.IVisualTransform VisualRootTransform { get; private set; }

        bool _isDestroyed;
        /// <summary>
        /// Static, so it is shared by every instance. RpcOnMorphedTo sets it only for morphs of the
        /// local user's object.
        /// </summary>
        public static short ConfigId;

        /// <summary>
        /// Must run after the object is taken from the cache. IsDestroyed is reset first so that
        /// ProxyObject can still build a proxy while the aspects are created.
        /// </summary>
        public void Initialize(GameObjectConfig config)
        {
            IsDestroyed = false;
            SetConfig(config);
            // The visual root is created and parented only once per component, but it is re-zeroed
            // on every Initialize. This lets a reused object start with a clean local pose.
            if (VisualRootTransform == null)
            {
                VisualRootTransform = VisualExtensions.GreateEmptyVisualTransform();
                VisualRootTransform.transform.parent = transform;
            }

            VisualRootTransform.transform.localPosition = Vector3.zero;
            VisualRootTransform.transform.localRotation = Quaternion.identity;
            
            // Missing groups are only logged; initialization carries on.
            if (gameObjectOverrideConfig.GetGroupConfig == null ||
                gameObjectOverrideConfig.GetGroupConfig.Groups.Length == 0)
            {
                Debug.LogError($"GameObject with id {GameObjectConfig.UniqueId} doesn't have set layers!!! " +
                               $"Its important to add this!!!");
            }

            // Overriders are rebuilt before any aspect is created or started.
            InitializeObjectOverriders();
            // isInitialized is still false on a first pass, so StartOrStopAspect skips
            // AllAspectsStarted. InvokeAllAspectsLoaded then delivers it once every started aspect
            // is running.
            InitializeAspects();
            StartAspects();
            InvokeAllAspectsLoaded();

            // Registers the proxy with the mode's ObjectsContainer only after the aspects are up.
            OnCreateIGameObject();

            // Runs only on the first Initialize, after networkAspects has been filled, so that
            // leftover network components from other configs get disabled once.
            if (!isFirstInitialized)
            {
                RemoveOldAspects();
            }

            isFirstInitialized = true;
            isInitialized = true;
        }

        /// <summary>
        /// Clearing drops pairs added through AddObjectOverriders during a previous life of a
        /// pooled object.
        /// </summary>
        void InitializeObjectOverriders()
        {
            objectOverriders.Clear();
            objectOverriders.AddOverides(GameObjectConfig);
        }

        public void AddObjectOverriders(IEnumerable<IObjectOverridePair> overrides)
        {
            objectOverriders.AddOverides(overrides);
        }

        public TObj GetOverrideForObject<TObj>(TObj obj) where TObj : UnityEngine.Object
        {
            return objectOverriders.GetOverrideForObject(obj);
        }

        /// <summary>
        /// Returns silently when the concrete type is unknown or the interface has no slot. The
        /// passed instance itself becomes active, not the one stored in allObjectAspects.
        /// </summary>
        public void TrySetActiveAspect(IAspect newActiveAspect)
        {
            var realisationType = newActiveAspect.GetType();

            if (!allObjectAspects.ContainsKey(realisationType)) return;

            if (!activeAspects.ContainsKey(newActiveAspect.InterfaceType)) return;

            var oldActiveAspect = activeAspects[newActiveAspect.InterfaceType];

            SwitchActiveAspect(oldActiveAspect, newActiveAspect);
        }

        /// <summary>
        /// True whenever the interface has a slot, even when the slot holds null because no
        /// realisation of it is started.
        /// </summary>
        public bool IHaveAspect<TAspect>() where TAspect : IAspect
        {
            if (activeAspects == null)
            {
                Debug.LogError("Wait initialize object!");
                return false;
            }

            var interfaceType = typeof(TAspect);

            return activeAspects.ContainsKey(interfaceType);
        }

        /// <summary>
        /// Looks up the stored instance of realisationType and switches the interface's slot to it.
        /// Each failed lookup is logged and changes nothing.
        /// </summary>
        public void SetActiveAspect(Type interfaceType, Type realisationType)
        {
            if (!activeAspects.ContainsKey(interfaceType))
            {
                Debug.LogError("Don't find aspect interface!");
                return;
            }

            if (!allObjectAspects.ContainsKey(realisationType))
            {
                Debug.LogError("Don't find aspect type in network object!");
                return;
            }

            var oldActiveAspect = activeAspects[interfaceType];

            var newActiveAspect = allObjectAspects[realisationType];

            SwitchActiveAspect(oldActiveAspect, newActiveAspect);
        }

        /// <summary>
        /// Same as the Type overload, but the switched-in instance is returned. default is returned
        /// when either lookup fails.
        /// </summary>
        public TAspectRealization SetActiveAspect<TAspect, TAspectRealization>()
            where TAspect : IAspect where TAspectRealization : TAspect, new()
        {
            var interfaceType = typeof(TAspect);

            if (!activeAspects.ContainsKey(interfaceType))
            {
                Debug.LogError("Don't find aspect interface!");
                return default;
            }

            var realisationType = typeof(TAspectRealization);

            if (!allObjectAspects.ContainsKey(realisationType))
            {
                Debug.LogError("Don't find aspect type in network object!");
                return default;
            }

            var oldActiveAspect = activeAspects[interfaceType];

            var newActiveAspect = allObjectAspects[realisationType];

            SwitchActiveAspect(oldActiveAspect, newActiveAspect);

            return (TAspectRealization) newActiveAspect;
        }

        /// <summary>
        /// Returns default for an unknown interface, and the slot value, which may be null, when
        /// the interface is known but nothing of it is started.
        /// </summary>
        public TAspect GetActiveAspect<TAspect>() where TAspect : IAspect
        {
            if (activeAspects == null)
            {
                Debug.LogError("Wait initialize object!");
                return default;
            }

            var aspectType = typeof(TAspect);
            if (!activeAspects.ContainsKey(aspectType))
            {
                return default;
            }

            return (TAspect) activeAspects[aspectType];
        }

        /// <summary>
        /// Only logs an error. On this side objects return to the cache through RpcReleaseCache or
        /// OnDeserialize instead.
        /// </summary>
        public void SendToCache()
        {
            Debug.LogError($"You can't send network object to cache in client! Object: {gameObject?.name}");
        }

        public void InitializeCache()
        {
            // Forces a proxy even while IsDestroyed is still true from the last release, so a
            // reused object gets a fresh proxy before it is activated.
            CreateProxyIfNeed(true);
            gameObject.SetActive(true);
        }

        /// <summary>
        /// The order matters. PreReleaseCache and OnDestroyIGameObject run while the proxy is still
        /// linked. The proxy is then unregistered and handed to destroy handlers before the aspects
        /// stop and the proxy is cleared.
        /// </summary>
        public void ReleaseCache()
        {
            proxyObject?.PreReleaseCache();

            OnDestroyIGameObject();
            StopAspects();
            VisualRootTransform?.Fader?.StopAllEffects();
            ClearProxy();
            gameObject.SetActive(false);

            // Resetting BelongsToUser still fires the current handlers when the value was true.
            // The handlers are removed only afterwards.
            BelongsToUser = false;
            OnChangeBelongToUser = null;
            // The next Initialize sees isInitialized false, so CreateAspects runs again and adds
            // any missing aspect components.
            isInitialized = false;
        }


        protected void OnDestroy()
        {
            ClearProxy();
        }

        /// <summary>
        /// Unlinks the proxy so that holders of it no longer reach this object. The next
        /// ProxyObject access creates a new proxy, which changes GetHashCode and Equals results.
        /// </summary>
        void ClearProxy()
        {
            if (proxyObject != null)
            {
                proxyObject.ReferenceObject = null;
                proxyObject = null;
            }
        }

        [ClientRpc]
        void RpcInitializeCache(CompressedVecotr3 position, CompressedEulerAngles rotation)
        {
            // The pose is applied before InitializeCache activates the object, so it appears at
            // the given place.
            transform.position = position.ToVector3();
            transform.localEulerAngles = rotation.ToVector3();

            InitializeCache();
        }

        [ClientRpc]
        void RpcReleaseCache()
        {
            // The release happens first, then the object is parked at the cache's default position
            // with no rotation.
            ReleaseCache();
            transform.position = GameObjectsCache.DefaultCachedPosition;
            transform.rotation = Quaternion.identity;
        }

        [ClientRpc]
        void RpcInitialize()
        {
            // A re-initialize is honoured only after a first Initialize has run and a config is
            // set; otherwise it is logged and skipped.
            if (isFirstInitialized && GameObjectConfig != null)
            {
                Initialize(GameObjectConfig);
            }
            else
            {
                Debug.LogError("RpcInitialize skiped! " + name);
            }
        }

        [ClientRpc]
        void RpcSyncUserId(short value)
        {
            // Routed through the UserId setter.
            UserId = value;
        }

        void CreateProxyIfNeed(bool force)
        {
            if (proxyObject == null)
            {
                // Without force, a destroyed object gets no new proxy and the caller sees null.
                // InitializeCache passes force to get past this.
                if (!force && IsDestroyed)
                {
                    Debug.LogError("Взятие прокси у задестроенного обьекта. может и норма? " + name);
                    return;
                }

                proxyObject = new ProxyNetworkGameObject {ReferenceObject = this};
            }
        }

        public void SetNetworkDirty()
        {
            // Marks dirty bit 1 so that UNet serializes this behaviour on its next sync.
            SetDirtyBit(1);
        }

        void SetConfig(GameObjectConfig config)
        {
            // Only the first config is accepted, and the GameObject is renamed after it at that
            // moment.
            if (gameObjectOverrideConfig == null)
            {
                gameObjectOverrideConfig = config;
                gameObject.name = GameObjectConfig.name;
            }
        }

        void InitializeAspects()
        {
            // All aspect maps are emptied before the aspects are rebuilt, so nothing from a
            // previous life of a pooled object survives.
            serviceConditionsMonitor.Clear();

            networkAspects.Clear();
            allObjectAspects.Clear();
            activeAspects.Clear();
            networkAspectsConfigs.Clear();
            networkAspectsConfigsDictionary.Clear();

            // Components are added only when the object is not currently initialized. Existing
            // components are reused by AddComponent's guard in CreateAspectsHelper.
            if (!isInitialized)
            {
                CreateAspects();
            }

            InitializeAspectsHelper(AspectConfigs);
            InitializeAspectsHelper(ClientAspectConfigs);

            // Collects network aspects after both config lists have been processed.
            foreach (var aspect in allObjectAspects.Values)
            {
                if (!(aspect is INetworkAspect networkAspect)) continue;

                networkAspects.Add(networkAspect.GetType(), networkAspect);
            }
        }

        /// <summary>
        /// Creates one aspect instance per non-null config, bound to the proxy, and records its
        /// interface. Network configs get consecutive indices in order. Example: [Move(net),
        /// Health, Shoot(net)] give Move index 0 and Shoot index 1.
        /// </summary>
        void InitializeAspectsHelper(List<AspectsConfigContainer> containers)
        {
            foreach (var aspectConfigContainer in containers)
            {
                if (aspectConfigContainer.AspectConfig == null)
                {
                    Debug.LogError($"Try find null aspect config in {GameObjectConfig.name}");
                    continue;
                }

                // Create receives ProxyObject, so a proxy is needed at this point. Initialize
                // cleared IsDestroyed earlier, which allows one to be made.
                var aspect = aspectConfigContainer.AspectConfig.Create(ProxyObject);

                allObjectAspects.Add(aspect.GetType(), aspect);
                
                aspect.InterfaceType = aspectConfigContainer.AspectConfig.ObjectInterfaceType;
                
                if (aspect is INetworkAspect)
                {
                    networkAspectsConfigsDictionary.Add(aspectConfigContainer.AspectConfig,
                        (byte) networkAspectsConfigs.Count);
                    networkAspectsConfigs.Add(aspectConfigContainer.AspectConfig);
                }

            }
        }

        void CreateAspects()
        {
            CreateAspectsHelper(AspectConfigs);
            CreateAspectsHelper(ClientAspectConfigs);
        }

        /// <summary>
        /// Adds a component of the config's ObjectType only when the GameObject does not already
        /// have one, so repeated runs do not stack duplicates.
        /// </summary>
        void CreateAspectsHelper(List<AspectsConfigContainer> containers)
        {
            foreach (var aspectConfigContainer in containers)
            {
                if (aspectConfigContainer.AspectConfig == null)
                {
                    Debug.LogError($"Try find null aspect config in {GameObjectConfig.name}");
                    continue;
                }

                var aspectType = aspectConfigContainer.AspectConfig.ObjectType;

                if (gameObject.GetComponent(aspectType) == null)
                {
                    gameObject.AddComponent(aspectType);
                }
            }
        }

        /// <summary>
        /// Searches children too. Network components whose type is not in networkAspects are
        /// disabled but left attached.
        /// </summary>
        void RemoveOldAspects()
        {
            foreach (var additiveAspect in gameObject.GetComponentsInChildren<INetworkAspect>())
            {
                if (networkAspects.ContainsKey(additiveAspect.GetType())) continue;

                (additiveAspect as NetworkBehaviour).enabled = false;
            }
        }

        public override void OnStartAuthority()
        {
            // Forwards authority gain to subscribers; OnStopAuthority forwards the loss the same
            // way.
            NetworkAuthorityChanged.SafeInfoke(true);
        }

        public override void OnStopAuthority()
        {
            NetworkAuthorityChanged.SafeInfoke(false);
        }

        /// <summary>
        /// Every interface first gets a slot, null by default. Then only containers flagged
        /// IsStarted fill their slot and start. Interfaces with no started container keep a null
        /// slot.
        /// </summary>
        void StartAspects()
        {
            foreach (var aspect in allObjectAspects.Values)
            {
                if (!activeAspects.ContainsKey(aspect.InterfaceType))
                {
                    activeAspects.Add(aspect.InterfaceType, null);
                }
            }

            StartAspectsHelper(AspectConfigs);
            StartAspectsHelper(ClientAspectConfigs);
        }

        void StartAspectsHelper(List<AspectsConfigContainer> containers)
        {
            foreach (var aspectConfigContainer in containers)
            {
                if (aspectConfigContainer.AspectConfig == null)
                {
                    Debug.LogError($"Find null aspect config to gameobject: {name}");
                    continue;
                }

                // Containers not flagged IsStarted keep their aspect created but inactive,
                // available for a later switch.
                if (!aspectConfigContainer.IsStarted) continue;

                var interfaceType = aspectConfigContainer.AspectConfig.ObjectInterfaceType;
                var realisationType = aspectConfigContainer.AspectConfig.ObjectType;
                var aspect = allObjectAspects[realisationType];

                activeAspects[interfaceType] = aspect;
                StartOrStopAspect(aspect);
            }
        }

        /// <summary>
        /// Stops whatever every slot holds, then removes all slots. Until the next Initialize,
        /// GetActiveAspect returns default and SetActiveAspect finds no interface.
        /// </summary>
        void StopAspects()
        {
            foreach (var aspect in activeAspects.Values)
            {
                StartOrStopAspect(aspect, false);
            }

            activeAspects.Clear();
        }

        /// <summary>
        /// Switching between two realisations of one interface hands the events over before the old
        /// one stops. Without that, subscribers would stay attached to the stopped aspect. A null
        /// old slot simply has the new aspect started in it.
        /// </summary>
        void SwitchActiveAspect(IAspect oldActiveAspect, IAspect newActiveAspect)
        {
            // An empty slot takes the new aspect directly; there are no events to hand over.
            if (oldActiveAspect == null)
            {
                activeAspects[newActiveAspect.InterfaceType] = newActiveAspect;
                StartOrStopAspect(newActiveAspect);
                return;
            }

            // Switching to the instance already active does nothing beyond a log.
            if (oldActiveAspect.Equals(newActiveAspect))
            {
                Debug.LogSomeMagic($"Switch to already active aspect! oldActiveAspect: {oldActiveAspect} " +
                                   $"newActiveAspect: {newActiveAspect} ");
                return;
            }

            // Events are copied and the old aspect's switch callback runs while the old aspect is
            // still running.
            if (oldActiveAspect is ISwitchAspectRealization oldSwitch && newActiveAspect is ISwitchAspectRealization)
            {
                (newActiveAspect as ISwitchAspectRealization).CopyEvents(oldActiveAspect);
                oldSwitch.OnSwitchAspectRealization?.Invoke(newActiveAspect);
            }
            else
            {
                // If either side is not switchable, the switch still happens, but subscribers are
                // not carried over.
                Debug.LogErrorSomeMagic(
                    "Can't switch realization!!! Необходимо реализовать через классы BaseSwitchableAspect или NetworkSwitchableAspect");
            }

            // The old aspect is stopped before the slot is overwritten, so it is never active at
            // the same time as the new one.
            StartOrStopAspect(oldActiveAspect, false);

            activeAspects[newActiveAspect.InterfaceType] = newActiveAspect;
            StartOrStopAspect(newActiveAspect);
        }

        [UsedImplicitly]
        void Update()
        {
            // Advances the visual fader once per frame, if there is one.
            VisualRootTransform?.Fader?.Update();
        }

        /// <summary>
        /// When stopping, Release runs before the component is disabled. When starting, the
        /// component is enabled before StartAspect. Unity's null check skips destroyed components.
        /// Exceptions are logged so that callers looping over many aspects keep going.
        /// </summary>
        void StartOrStopAspect(IAspect aspect, bool start = true)
        {
            try
            {
                if (!start)
                {
                    aspect.Release();
                }

                if (aspect is MonoBehaviour monoBehaviour && monoBehaviour)
                {
                    monoBehaviour.enabled = start;
                }

                if (start)
                {
                    aspect.StartAspect();
                    // After initialization, a newly started aspect gets AllAspectsStarted at once,
                    // because InvokeAllAspectsLoaded will not run again for it.
                    if (isInitialized)
                    {
                        aspect.AllAspectsStarted();
                    }
                }
            }
            catch (Exception exception)
            {
                Debug.LogErrorSomeMagic($"Ошибка в аспекте. " +
                                        $"обьект: {gameObject.name} ошибка:\n  {exception}");
            }
        }

        /// <summary>
        /// Returns the byte index the RPC uses for a network aspect config. 255 is the not-found
        /// marker, and RpcSyncActiveAspect rejects it as long as fewer than 256 network configs
        /// exist.
        /// </summary>
        byte GetNetworkAspectConfigIndex(AspectConfig config)
        {
            if (networkAspectsConfigsDictionary.ContainsKey(config))
            {
                return networkAspectsConfigsDictionary[config];
            }

            Debug.LogError("Return 255. Don't find aspect by name: " + config.name);
            return 255;
        }

        /// <summary>
        /// Monitors registered here are cleared on every InitializeAspects and on release through
        /// OnDestroyIGameObject.
        /// </summary>
        public void AddConditionMonitorAction(IConditionMonitor conditionMonitor,
            IAction action,
            bool status, bool oneUse)
        {
            serviceConditionsMonitor.AddMonitor(conditionMonitor, action, status, oneUse);
        }

        public void AddConditionMonitorActions(IConditionMonitor conditionMonitor,
            List<IAction> actions,
            bool status, bool oneUse)
        {
            // Registers the same monitor once per action, with the same status and oneUse flags.
            foreach (var action in actions)
            {
                serviceConditionsMonitor.AddMonitor(conditionMonitor, action, status, oneUse);
            }
        }
        
        public void RemoveConditionMonitor(IConditionMonitor conditionMonitor)
        {
            serviceConditionsMonitor.RemoveMonitor(conditionMonitor);
        }

        /// <summary>
        /// The null check is needed because interfaces without a started realisation hold null
        /// slots.
        /// </summary>
        void InvokeAllAspectsLoaded()
        {
            foreach (var aspect in activeAspects.Values)
            {
                aspect?.AllAspectsStarted();
            }
        }

        #region Unity + Network Method

        [UsedImplicitly]
        void Awake()
        {
            // Caches the identity. Without one the error is logged and the field stays null.
            NetworkIdentity = GetComponent<NetworkIdentity>();

            if (NetworkIdentity == null)
            {
                Debug.LogError("Critical error. Don't find network identity component");
                return;
            }
        }

        [UsedImplicitly]
        void Start()
        {
            // An object that was released and never initialized is hidden as soon as Unity starts
            // it.
            if (IsDestroyed && !isInitialized)
            {
                gameObject.SetActive(false);
                return;
            }
        }

        #endregion

        #region NetworkAspectsSetup

        /// <summary>
        /// Resolves the index through networkAspectsConfigs. Example: with [Move, Shoot], index 1
        /// switches Shoot's interface slot to the Shoot instance. Out-of-range indices, including
        /// 255, are logged and ignored.
        /// </summary>
        [ClientRpc]
        [UsedImplicitly]
        void RpcSyncActiveAspect(byte aspectIndex)
        {
            if (aspectIndex >= networkAspectsConfigs.Count)
            {
                Debug.LogError($"Don't find aspect config by index: {aspectIndex}");
                return;
            }

            var config = networkAspectsConfigs[aspectIndex];

            var interfaceType = config.ObjectInterfaceType;
            var realisationType = config.ObjectType;

            if (!activeAspects.ContainsKey(interfaceType))
            {
                Debug.LogError("Don't find aspect interface!");
                return;
            }

            if (!allObjectAspects.ContainsKey(realisationType))
            {
                Debug.LogError("Don't find aspect type in network objects!");
                return;
            }

            var oldActiveAspect = activeAspects[interfaceType];
            var newActiveAspect = allObjectAspects[realisationType];

            SwitchActiveAspect(oldActiveAspect, newActiveAspect);
        }


        #endregion

        /// <summary>
        /// Only the initial state is handled. The read order (bool, uint, short, short, Vector3,
        /// Vector3) must match what the sender writes.
        /// </summary>
        public override void OnDeserialize(NetworkReader reader, bool isInitialState)
        {
            if (isInitialState)
            {
                // When true, the object must end up back in the cache rather than live.
                var releaseCachedValue = reader.ReadBoolean();
                netId = reader.ReadUInt32();
                var configId = reader.ReadInt16();
                UserId = reader.ReadInt16();
                var position = reader.ReadVector3();
                var rotation = reader.ReadVector3();

                if (releaseCachedValue)
                {
                    // A config is set first so that ReleaseCache and the later Initialize have one
                    // to work with.
                    if (GameObjectConfig == null)
                    {
                        SetConfig(SharedSingletons.ConfigsContainer.GetConfig<GameObjectConfig>(configId));
                    }

                    if (!IsDestroyed)
                    {
                        ReleaseCache();
                    }
                    else
                    {
                        gameObject.SetActive(false);
                    }
                }

                // Reached with isInitialized still true only when the object was already set up
                // and was not released just above. The rest is then skipped.
                if (isInitialized)
                {
                    Debug.Log($"<!> Похоже на реконект для обьекта: {name} netId: {netId}");
                    return;
                }

                transform.position = position;
                transform.localEulerAngles = rotation;

                // Live objects are activated and given a forced proxy before Initialize builds
                // aspects bound to it.
                if (!releaseCachedValue)
                {
                    InitializeCache();
                }

                var config = SharedSingletons.ConfigsContainer.GetConfig<GameObjectConfig>(configId);

                // Scene objects keep their scene name; others are renamed after the config.
                if (!gameObjectType.Equals(GameObjectType.SceneObject))
                {
                    gameObject.name = config.name;
                }

                // A failure inside Initialize is logged so that the release step below still runs.
                try
                {
                    Initialize(config);
                }
                catch (Exception e)
                {
                    Debug.LogErrorSomeMagic(e);
                }

                // A released object is still initialized once before being parked. This sets
                // isFirstInitialized, which RpcInitialize requires later.
                if (releaseCachedValue)
                {
                    ReleaseCache();
                }
            }
        }

        void OnCreateIGameObject()
        {
            IsDestroyed = false;

            // Registers the proxy, not this component, with the container.
            SharedSingletons.Game.ModeData.ObjectsContainer.AddGameObject(ProxyObject);
        }

        void OnDestroyIGameObject()
        {
            // Unregistering and the destroy callback both use the still-linked proxy, because
            // ReleaseCache clears it only afterwards.
            SharedSingletons.Game.ModeData.ObjectsContainer.RemoveGameObject(ProxyObject);

            IsDestroyed = true;

            try
            {
                OnDestroyGameObject?.Invoke(ProxyObject);
            }
            catch (Exception exception)
            {
                Debug.LogError($"Проблема на OnDestroy: " + exception);
            }

            serviceConditionsMonitor.Clear();
        }

        public bool Equals(IGameObject other)
        {
            // Reference comparison against this component or its current proxy. After ClearProxy,
            // an old proxy no longer compares equal.
            return other == this || other == proxyObject;
        }

        public bool Equals(INetworkGameObject other)
        {
            return other == this || other == proxyObject;
        }

        public override bool Equals(object obj)
        {
            // Anything that is not an IGameObject is unequal.
            var iGameObject = obj as IGameObject;
            if (iGameObject == null)
            {
                return false;
            }

            return Equals(iGameObject);
        }

        public override int GetHashCode()
        {
            // While a proxy exists, its hash code is used, so the object and its proxy land in the
            // same bucket. The value changes whenever a new proxy is created.
            if (proxyObject == null)
            {
                Debug.LogError(
                    "Взятие хэшкода обьекта, когда у него нету прокси. Быть может это проблемное место? обьект: " +
                    name);
                return base.GetHashCode();
            }

            if ((object) this == proxyObject)
            {
                return base.GetHashCode();
            }

            return proxyObject.GetHashCode();
        }

        public void SetMorphStack(Stack<MorphingObject> stack, float startMorphingTime, float morphingTime)
        {
        }

        public IGameObject Morph(GameObjectConfig to, float time, MorphOption morphOption)
        {
            return null;
        }

        public IGameObject DeMorph()
        {
            return this;
        }

        /// <summary>
        /// Forwards a morph from oldObject to every active slot, together with this object's own
        /// morphing stack.
        /// </summary>
        void OnMorphedFrom(IGameObject oldObject)
        {
            foreach (var aspect in activeAspects)
            {
                aspect.Value.Morph(oldObject, morphingStack);
            }
        }

        /// <summary>
        /// Like OnMorphedFrom, but each aspect gets the stack passed in rather than the field.
        /// </summary>
        void OnDeMorphedFrom(IGameObject oldObject, Stack<MorphingObject> oldStack)
        {
            foreach (var aspect in activeAspects)
            {
                aspect.Value.DeMorph(oldObject, oldStack);
            }
        }

        public bool IsMorphingStackNotEmpty()
        {
            return false;
        }

        IGameObject DeMorph(Stack<MorphingObject> stack)
        {
            return null;
        }


        [ClientRpc]
        void RpcOnPreMorph(bool preMorph)
        {
            // Forwards the server's pre-morph flag to local subscribers.
            OnPreMorph?.Invoke(preMorph);
        }

        [ClientRpc]
        void RpcOnMorphedTo(uint toObjectId, bool isBack, short morphTime, short configId)
        {
            // The morph's config id is stored only when this object belongs to the local user.
            if (UserId == SharedSingletons.Game.InGameUsers.LocalUser.UniqueId)
            {
                ConfigId = configId;
            }

            // The target is looked up by net id. If it is not known locally, the event is not
            // raised. The time arrives as a compressed short and is expanded to a float.
            var newObject = SharedSingletons.Game.ModeData.ObjectsContainer.GetObject(toObjectId);

            if (newObject != null)
            {
                OnMorphedTo?.Invoke(newObject, isBack, morphTime.DecompresseShortToFloat());
            }
        }
    }
}
