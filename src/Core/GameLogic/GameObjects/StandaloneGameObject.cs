/*
 * Hosts a game object's aspects without a network layer. Initialize takes a config, attaches any
 * missing component for each client aspect type, creates one aspect per non-null config entry and
 * picks one active realization per aspect interface, starting the entries marked to start. After
 * that, lookups by interface go through the active table, and realizations can be swapped at
 * runtime with their events handed over. The object also keeps asset overrides, condition monitors
 * and a visual root whose fader is ticked every frame. Cache calls hide and show the object,
 * stopping active aspects on release, while SendToCache marks it destroyed and removes the Unity
 * object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.ComplexValue;
using Core.Factories;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.BloodVisualAspect;
using Core.GameLogic.Aspects.CollidableObjects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Behaviours;
using Core.GameLogic.Controllers.ModifyAnimationController;
using Core.GameLogic.Morphing;
using Core.Groups;
using JetBrains.Annotations;
using Scripts.Core.GameLogic.Aspects.Conditions;
using Core.Visual;
using UnityEngine;
using UnityEngine.Events;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

namespace Core.GameLogic.GameObjects
{
    public class StandaloneGameObject : MonoBehaviour, IStandaloneGameObject
    {
        /// <summary>
        /// Serialized default behind BelongsToUser, which reads and writes this field directly.
        /// </summary>
        public bool belongsToUser = true;
		#region Overrides
		
		/// <summary>
		/// Maps an asset to the asset that replaces it. It is rebuilt from the config on each
		/// Initialize, and AddObjectOverriders can extend it afterwards.
		/// </summary>
		private readonly Dictionary<Object, Object> objectOverriders = new Dictionary<Object, Object>();

		
		#endregion

		#region Aspects
		
		/// <summary>
		/// Holds every created aspect keyed by its runtime class, so each class can appear only
		/// once; activeAspects holds the chosen aspect for each interface type.
		/// </summary>
		[UsedImplicitly] private readonly Dictionary<Type, IAspect> allObjectAspects = new Dictionary<Type, IAspect>();

        /// <summary>
        /// Maps an interface type to the realization currently in use. GetActiveAspect and
        /// IHaveAspect match only these exact interface keys.
        /// </summary>
        private readonly Dictionary<Type, IAspect> activeAspects = new Dictionary<Type, IAspect>();

        #endregion

        #region IMorphingObject
		
        public float MorphingTime { get; set; }

        public float StartMorphTime { get; set; }

        public event Action<IGameObject, bool, float> OnMorphedTo;
        public event Action<bool> OnPreMorph;

        #endregion

        #region IGameObject

        public bool Equals(IGameObject other)
        {
#pragma warning disable 252,253
            return other == this;
#pragma warning restore 252,253
        }

        public short UserId { get; set; }

        /// <summary>
        /// If this is set before Initialize, the existing config is kept and the config passed to
        /// Initialize is ignored, along with the renaming of the Unity object.
        /// </summary>
        private GameObjectConfig gameObjectOverrideConfig;
        public GameObjectConfig GameObjectConfig {
            get => gameObjectOverrideConfig;
            set => gameObjectOverrideConfig = value;
        }

		#region Events

		public Action<IGameObject> OnDestroyGameObject { get; set; }

		#endregion

		public bool IsDestroyed { get; private set; }

        public List<ObjectGroup> AdditiveGroups { get; }
        public IGameObject LastHitSource { get; set; }

        public List<ObjectGroup> GetGroups
        {
            get
            {
                // Copies the configured groups into a new list on every read, so editing the
                // result leaves the config unchanged; it throws if the config or its group config
                // is missing.
                return GameObjectConfig.GetGroupConfig.Groups.ToList();
            }
        }
        public bool BelongsToUser { get => belongsToUser; set => belongsToUser = value; }

        private List<AspectsConfigContainer> cachedClientAspectConfigs;
        /// <summary>
        /// Fetched from the config on first use and kept afterwards, so a later change of
        /// GameObjectConfig does not refresh this list.
        /// </summary>
        private List<AspectsConfigContainer> ClientAspectConfigs => cachedClientAspectConfigs ?? (cachedClientAspectConfigs = GameObjectConfig.GetClientAspects());
        #region Events

        public Action<bool> OnChangeBelongToUser { get; set; }

		#endregion

		/// <summary>
		/// Set only by Initialize, so it is null before the first call.
		/// </summary>
		public IVisualTransform VisualRootTransform { get; private set; }
        #endregion

        #region Overrides

        /// <summary>
        /// The order of steps matters: overrides are taken from the final config, every aspect must
        /// exist before any is started, and AllAspectsStarted runs only after starting.
        /// </summary>
        public void Initialize(GameObjectConfig config)
        {
            IsDestroyed = false;
            #region VisualRootInit
            // The visual root is created once and reused; later calls only reset its local
            // position and rotation under this transform.
            if (VisualRootTransform == null)
            {
                VisualRootTransform = VisualExtensions.GreateEmptyVisualTransform();
                VisualRootTransform.transform.parent = transform;
            }
            VisualRootTransform.transform.localPosition = Vector3.zero;
            VisualRootTransform.transform.localRotation = Quaternion.identity;

            #endregion
			//Initialize overrides
            if (gameObjectOverrideConfig == null)
            {
                gameObjectOverrideConfig = config;
                gameObject.name = GameObjectConfig.name;
            }

            // A missing group config or an empty group array only logs an error, and
            // initialization continues.
            if (gameObjectOverrideConfig.GetGroupConfig == null || gameObjectOverrideConfig.GetGroupConfig.Groups.Length == 0)
            {
                Debug.LogError("GameObject with id " + GameObjectConfig.UniqueId + " doesn't have set layers!!! Its important to add this!!!");
            }
            InitializeObjectOverriders();

            //Initialize aspects
            InitializeAspects();
            StartAspects();
            InvokeAllAspectsLoaded();
            OnCreateIGameObject();
        }

        protected void Update()
        {
            // Null-safe, so nothing is ticked before Initialize creates the visual root.
            VisualRootTransform?.Fader?.Update(false);
        }

        private void InitializeObjectOverriders()
        {
            objectOverriders.Clear();
            objectOverriders.AddOverides(GameObjectConfig);
        }
        public void AddObjectOverriders(IEnumerable<IObjectOverridePair> overrides)
        {
            objectOverriders.AddOverides(overrides);
        }

        public TObj GetOverrideForObject<TObj>(TObj obj) where TObj : Object
        {
            return objectOverriders.GetOverrideForObject(obj);
        }

        private void InitializeAspects()
        {
            allObjectAspects.Clear();
            activeAspects.Clear();
            CreateNotNetworkAspects(ClientAspectConfigs);
            InitializeAspectsHelper(ClientAspectConfigs);
        }

        /// <summary>
        /// Attaches a component of each configured realization type unless one is already present,
        /// so repeated types or a second Initialize add no duplicates; null entries are logged and
        /// skipped.
        /// </summary>
        private void CreateNotNetworkAspects(List<AspectsConfigContainer> containers)
        {
            foreach (AspectsConfigContainer container in containers)
            {
                if (container.AspectConfig == null)
                {
                    Debug.LogError("Try find null aspect config in " + GameObjectConfig.name);
                    continue;
                }

                Type type = container.AspectConfig.ObjectType;
                if (gameObject.GetComponent(type) == null)
                    gameObject.AddComponent(type);
            }
        }
        private void InitializeAspectsHelper(List<AspectsConfigContainer> containers)
        {
            foreach (AspectsConfigContainer container in containers)
            {
                if (container.AspectConfig == null)
                {
                    Debug.LogError("Try find null aspect config in " + GameObjectConfig.name);
                    continue;
                }

                // Create must return an instance whose runtime type equals the config's
                // ObjectType, because StartAspectsHelper looks it up by that type. Add throws if
                // two entries produce the same class.
                IAspect newAspectInstance = container.AspectConfig.Create(this);
                allObjectAspects.Add(newAspectInstance.GetType(), newAspectInstance);
                newAspectInstance.InterfaceType = container.AspectConfig.ObjectInterfaceType;
            }
        }
        /// <summary>
        /// Works in two passes. First, each interface gets the first realization met as its
        /// default; then entries marked IsStarted replace that default and are started. Example:
        /// for one interface with A unmarked and B marked, the first pass maps it to A, the second
        /// maps it to B, and only B is started.
        /// </summary>
        private void StartAspects()
        {
            foreach (var aspect in allObjectAspects.Values)
            {
                if (!activeAspects.ContainsKey(aspect.InterfaceType))
                {
                    activeAspects.Add(aspect.InterfaceType, aspect);
                }
            }

            StartAspectsHelper(ClientAspectConfigs);
        }
        private void StartAspectsHelper(List<AspectsConfigContainer> containers)
        {
            foreach (AspectsConfigContainer container in containers)
            {
                if (container.AspectConfig == null)
                {
                    Debug.LogError("Find null aspect config to gameobject: " + name);
                    continue;
                }

                if (!container.IsStarted)
                    continue;

                Type interfaceType = container.AspectConfig.ObjectInterfaceType;
                Type realizationType = container.AspectConfig.ObjectType;

                // The indexer throws KeyNotFoundException if no instance of that class was
                // created.
                IAspect realisationAspect = allObjectAspects[realizationType];
                activeAspects[interfaceType] = realisationAspect;
                StartOrStopAspect(realisationAspect);
            }
        }
        /// <summary>
        /// Stopping calls Release before disabling, and starting enables before calling
        /// StartAspect. Aspects that are not MonoBehaviours, or that are destroyed, skip the enable
        /// toggle because Unity's bool conversion is false for them.
        /// </summary>
        private void StartOrStopAspect(IAspect aspect, bool start = true)
        {
            if (!start)
            {
                aspect.Release();
            }
            MonoBehaviour monoBehaviourAspect = aspect as MonoBehaviour;
            if (monoBehaviourAspect)
            {
                monoBehaviourAspect.enabled = start;
            }
            if (start)
                aspect.StartAspect();
        }
        private void InvokeAllAspectsLoaded()
        {
            // Walks the active table from its last entry to its first by position. ElementAt
            // re-enumerates the table for each index, and null entries are skipped.
            for (int i = activeAspects.Values.Count - 1; i >= 0; i--)
            {
                activeAspects.ElementAt(i).Value?.AllAspectsStarted();
            }
        }
        private void OnCreateIGameObject()
        {
            IsDestroyed = false;
        }

		/// <summary>
		/// Returns default, which is null for reference types, when TAspect is not an exact
		/// interface key, so asking for a concrete class usually finds nothing.
		/// </summary>
		public TAspect GetActiveAspect<TAspect>() where TAspect : IAspect
        {
            if (activeAspects == null)
            {
                Debug.LogError("Wait initialize object!");
                return default(TAspect);
            }
            Type type = typeof(TAspect);
            if (!activeAspects.ContainsKey(type))
                return default(TAspect);
            return (TAspect)activeAspects[type];
        }

        /// <summary>
        /// Example: with attached components A and B both implementing TAspect,
        /// SetActiveAspect&lt;TAspect, B&gt;() hands A's events to B, maps TAspect to B, starts B
        /// and stops A.
        /// </summary>
        public TAspectRealization SetActiveAspect<TAspect, TAspectRealization>() where TAspect : IAspect where TAspectRealization : TAspect, new()
        {

            // Searches the attached Unity components, not the created-aspect tables, and the
            // outcome is not written back into allObjectAspects.
            TAspect[] currentAspects = GetComponents<TAspect>();
            if (currentAspects == null)
            {
                return new TAspectRealization();
            }

            // This instance is built before the search and kept only when no attached component
            // has exactly TAspectRealization as its class.
            TAspectRealization targetAspectInstance = new TAspectRealization();
            IAspect currentConcreateAspectInstance = null;
            foreach (TAspect aspect in currentAspects)
            {
                if (aspect.GetType().Equals(typeof(TAspectRealization)))
                {
                    targetAspectInstance = (TAspectRealization)aspect;
                    continue;
                }
                // When several other TAspect components are attached, only the last one met is
                // kept and later stopped.
                currentConcreateAspectInstance = aspect;
            }

            // The target is notified before the event hand-over, before it is registered and
            // before it is started.
            targetAspectInstance.AllAspectsStarted();

            SwitchActiveAspect(currentConcreateAspectInstance, targetAspectInstance);
            activeAspects[typeof(TAspect)] = targetAspectInstance;
            StartOrStopAspect(targetAspectInstance);
            if (currentConcreateAspectInstance != null)
                StartOrStopAspect(currentConcreateAspectInstance, start: false);

            return targetAspectInstance;
        }

        private void SwitchActiveAspect(IAspect oldActiveAspect, IAspect newActiveAspect)
        {
            // Events move only when both sides implement ISwitchAspectRealization: the new aspect
            // first copies the old one's events, then the old one's switch callback receives the
            // new one. A null old aspect skips both steps.
            if (oldActiveAspect is ISwitchAspectRealization && newActiveAspect is ISwitchAspectRealization)
            {
                (newActiveAspect as ISwitchAspectRealization).CopyEvents(oldActiveAspect);
                (oldActiveAspect as ISwitchAspectRealization).OnSwitchAspectRealization?.Invoke(newActiveAspect);
            }
        }
        #region GameObjectUsageHelpers
        /// <summary>
        /// The flag is set before the callback so listeners already see IsDestroyed as true;
        /// Destroy then removes the Unity object at the end of the frame.
        /// </summary>
        public void SendToCache()
        {
            IsDestroyed = true;
            OnDestroyGameObject?.Invoke(this);
            Destroy(gameObject);
        }
        #endregion
        #endregion

        #region Aspect switching

        public bool IHaveAspect<TAspect>() where TAspect : IAspect
        {
            // Follows the same exact-key rule as GetActiveAspect.
            return activeAspects.ContainsKey(typeof(TAspect));
        }

        /// <summary>
        /// Makes the created realization of that type the active one for the interface: the new
        /// one takes over the events and starts, the old one stops.
        /// </summary>
        public void SetActiveAspect(Type interfaceType, Type realisationType)
        {
            // The interface must already have an active entry and the class must be among the
            // created aspects; if either is missing, an error is logged and nothing changes.
            if (!activeAspects.ContainsKey(interfaceType))
            {
                Debug.LogError("Don't find aspect interface!");
                return;
            }

            if (!allObjectAspects.ContainsKey(realisationType))
            {
                Debug.LogError("Don't find aspect type in standalone object!");
                return;
            }

            var oldActiveAspect = activeAspects[interfaceType];
            var newActiveAspect = allObjectAspects[realisationType];
            // Selecting the current realization again is a no-op, so it is not restarted.
            if (oldActiveAspect == newActiveAspect)
            {
                return;
            }

            SwitchActiveAspect(oldActiveAspect, newActiveAspect);
            activeAspects[interfaceType] = newActiveAspect;
            // The new realization starts before the old one is released and disabled.
            StartOrStopAspect(newActiveAspect);
            StartOrStopAspect(oldActiveAspect, start: false);
        }

        #endregion

        #region Condition monitors

        private readonly ServiceConditionsMonitors serviceConditionsMonitor = new ServiceConditionsMonitors();

        public void AddConditionMonitorAction(IConditionMonitor conditionMonitor, IAction action, bool status, bool oneUse)
        {
            serviceConditionsMonitor.AddMonitor(conditionMonitor, action, status, oneUse);
        }

        /// <summary>
        /// Registers the monitor once per action with the same status and oneUse flags; an empty
        /// list registers nothing.
        /// </summary>
        public void AddConditionMonitorActions(IConditionMonitor conditionMonitor, List<IAction> actions, bool status, bool oneUse)
        {
            foreach (var action in actions)
            {
                serviceConditionsMonitor.AddMonitor(conditionMonitor, action, status, oneUse);
            }
        }

        public void RemoveConditionMonitor(IConditionMonitor conditionMonitor)
        {
            serviceConditionsMonitor.RemoveMonitor(conditionMonitor);
        }

        #endregion

        #region Morphing

        /// <summary>
        /// A standalone object keeps its own config: it takes no morph stack, does not morph, and
        /// demorphs to itself (as the network object does in the client).
        /// </summary>
        public void SetMorphStack(Stack<MorphingObject> stack, float startMorphingTime, float morphingTime)
        {
            StartMorphTime = startMorphingTime;
            MorphingTime = morphingTime;
        }

        public IGameObject Morph(GameObjectConfig to, float time, MorphOption morphOption)
        {
            // Callers get null rather than a new object and must handle it.
            return null;
        }

        public IGameObject DeMorph()
        {
            return this;
        }

        public bool IsMorphingStackNotEmpty()
        {
            return false;
        }

        #endregion

        #region Cache

        /// <summary>
        /// Taken (again) into use: the object shows and reads as alive.
        /// </summary>
        public void InitializeCache()
        {
            // Only the flag and the active state change here; aspects stopped by ReleaseCache are
            // not restarted by this call.
            IsDestroyed = false;
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Put away: its condition monitors are dropped, its aspects stop and the object hides.
        /// </summary>
        public void ReleaseCache()
        {
            // Only the active realizations are stopped, so created aspects that are not active
            // keep their state; IsDestroyed is left unchanged.
            serviceConditionsMonitor.Clear();
            foreach (var aspect in activeAspects.Values)
            {
                if (aspect != null)
                {
                    StartOrStopAspect(aspect, start: false);
                }
            }

            gameObject.SetActive(false);
        }

        #endregion

        #region Other

        public Vector3 Position => transform.position;
        /// <summary>
        /// Null when no collidable aspect is active.
        /// </summary>
        public Collider Collider => GetActiveAspect<ICollidableObjectAspect>()?.Collider;

		#endregion
		public CacheObjectReceiveType CacheObjectReceiveType { get; }

		public Action<IUseCache> OnSendToCache { get; set; }
	}
}
