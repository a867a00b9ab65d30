/*
 * Gives units, towers, auras and projectiles a physics collider built from config, plus an
 * optional Rigidbody. Three serializable variables are registered for sync: enabled state, trigger
 * flag and radius. Their change events push new values onto the live collider. AllAspectsStarted
 * initializes the radius before building the collider, so sphere and capsule sizes start from it.
 * In GameMode matches only, it then registers the owner with every transitive object aspect in the
 * objects container. Every assignment to Collider, including null on Release, is broadcast through
 * OnCollisionChanged.
 */
using Core.ComplexValue;
using Core.GameLogic.Behaviours;
using Core.GameLogic.GameObjects;
using Core.Matchmaking;
using UnityEngine;
using UnityEngine.Networking;
using UnityHelpers.NetworkExtension;

namespace Core.GameLogic.Aspects.CollidableObjects
{
    [NetworkAspectProcessor(new[] { GameObjectType.Unit, GameObjectType.Tower, GameObjectType.Aura, GameObjectType.Projectile })]
    public class CollidableObjectAspect : BaseNetworkAspect, ICollidableObjectAspect
    {
        // Starts at 1 until AllAspectsStarted initializes it from the config's RadiusData.
        private ComplexFloatValue radiusValue = new ComplexFloatValue(1);

        private readonly SerializableBool state = new SerializableBool(false);
        private readonly SerializableBool isTrigger = new SerializableBool(false);
        private Collider elementCollider;
        private Rigidbody selfRigidbody;

        private CollidableObjectAspectConfig Config => GetConfig<CollidableObjectAspectConfig>();

        public Collider Collider
        {
            get => elementCollider;
            private set
            {
                elementCollider = value;
                // Listeners such as a transitive object aspect use this event to re-apply
                // collision ignoring to the new collider.
                OnCollisionChanged?.Invoke(Owner, elementCollider);
            }
        }

        public Rigidbody Rigidbody => selfRigidbody;

        public bool State
        {
            get
            {
                return state.CurrentValue;
            }

            private set
            {
                state.CurrentValue = value;
            }
        }

        public bool IsTrigger
        {
            get
            {
                return isTrigger.CurrentValue;
            }

            private set
            {
                isTrigger.CurrentValue = value;
            }
        }

        public System.Action<bool> OnStateChanged { get; set; }

        public System.Action<IGameObject, Collider> OnCollisionChanged { get; set; }

        public override void InitializeSerializableVariables()
        {
            // Each variable is registered and then subscribed, so later value changes reach the
            // collider through the handlers below.
            AddNewVariable(state);
            state.OnChangeValue += OnStateValueChanged;

            AddNewVariable(isTrigger);
            isTrigger.OnChangeValue += OnTriggerStateChanged;

            AddNewVariable(radiusValue);
            radiusValue.OnChangeValue += OnColliderRadiusChanged;
        }

        public override void AllAspectsStarted()
        {
            // Copies the plain Radius field into RadiusData before initialization, so Radius
            // becomes the starting value of the complex radius.
            Config.RadiusData.BaseValue = Config.Radius;
            radiusValue.InitializeValue(Config.RadiusData, Owner.UserId);

            // Must follow radius initialization, because GenerateCollider reads
            // radiusValue.CurrentValue. Must also precede the subscription, because that step
            // returns when Collider is null.
            InitializeElements();
            SubscribeToTransitiveObjects();
        }

        private void SubscribeToTransitiveObjects()
        {
            if (SharedSingletons.Game.ModeData.MatchType != MatchType.GameMode)
                return;

            if (Collider == null)
                return;

            var objectsContainer = SharedSingletons.Game.ModeData.ObjectsContainer;
            if (objectsContainer != null)
            {
                objectsContainer.ForEach(element =>
                {
                    element.GetActiveAspect<ICollidableTransitiveObjectAspect>()?.AddCollisionObject(Owner);
                });
            }
        }

        public void InitializeElements()
        {
            // Each call adds a new collider component and repoints Collider at it. The trigger
            // flag is taken from the config here; later changes arrive through the isTrigger
            // variable.
            Collider = GenerateCollider();
            Collider.isTrigger = Config.IsTrigger;

            if (Config.IsNeedUseRigidbody)
            {
                var rigidbody = gameObject.GetComponent<Rigidbody>();
                // Only a Rigidbody this aspect stored earlier is expected. Any other one already
                // present is logged but still adopted below.
                if (rigidbody != null && rigidbody != selfRigidbody)
                    Debug.LogErrorCollisions("Кто-то добавил ригидбоди обьекту не через аспект! обьект: " + name);

                selfRigidbody = rigidbody;
                if (selfRigidbody == null)
                    selfRigidbody = gameObject.AddComponent<Rigidbody>();

                selfRigidbody.mass = Config.Mass;
                selfRigidbody.useGravity = Config.UseGravity;
                selfRigidbody.isKinematic = Config.IsKinematic;
                // Only a true setting is written, so false leaves whatever freezeRotation the body
                // already had.
                if (Config.FreezeRotation)
                    selfRigidbody.freezeRotation = Config.FreezeRotation;
            }
            else if (selfRigidbody != null)
            {
                // When the config does not ask for a body, one stored by an earlier call is
                // removed.
                Destroy(selfRigidbody);
                selfRigidbody = null;
            }
        }

        #region Changes event subscription
        private void OnStateValueChanged(bool value)
        {
            // OnStateChanged listeners are notified even when there is no collider; the collider
            // itself is enabled or disabled only if it exists.
            OnStateChanged?.Invoke(value);

            if (Collider != null)
                Collider.enabled = value;
        }

        private void OnTriggerStateChanged(bool value)
        {
            if (Collider != null)
                Collider.isTrigger = value;
        }

        private void OnColliderRadiusChanged(float value)
        {
            if (Collider != null)
            {
                // Only sphere and capsule colliders have a radius, so box and mesh colliders
                // ignore radius changes.
                var sphereCollider = Collider as SphereCollider;
                if (sphereCollider != null)
                {
                    sphereCollider.radius = value;
                    return;
                }

                var capsuleCollider = Collider as CapsuleCollider;
                if (capsuleCollider != null)
                    capsuleCollider.radius = value;
            }
        }
        #endregion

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
                    capsuleCollider.radius = radiusValue.CurrentValue;
                    capsuleCollider.height = Config.Height;
                    return capsuleCollider;
                case CollidersTypes.SphereCollider:
                    var sphereCollider = gameObject.AddComponent<SphereCollider>();
                    sphereCollider.center = Config.Center;
                    sphereCollider.radius = radiusValue.CurrentValue;
                    return sphereCollider;
                case CollidersTypes.MeshCollider:
                    var meshCollider = gameObject.AddComponent<MeshCollider>();
                    meshCollider.sharedMesh = Config.MeshOfCollider;
                    return meshCollider;
                // Any other type logs an error and yields null.
                default:
                    Debug.LogError("Can't create collider for gameobject " + Owner.gameObject.name + "!");
                    return null;
            }
        }

        public override void Release()
        {
            if (Collider != null)
            {
                Destroy(Collider);
                // Clearing through the property raises OnCollisionChanged with a null collider.
                Collider = null;
            }

            radiusValue.Release();
        }
    }
}
