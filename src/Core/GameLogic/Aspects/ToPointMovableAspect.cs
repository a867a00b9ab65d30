/*
 * Client-side movement for projectiles and units that travel toward a point. Each frame it moves
 * the object toward a network-synchronized Destination at the config's flying speed, while pulling
 * it toward ServerPosition, which it also advances along the same path itself. Destination,
 * ServerPosition and MoveModificator are registered as synced variables. The setters, teleport and
 * force methods of the movable interface only log an error here. StartAspect seeds both points
 * with the current position, and Release and CopyEvents manage the OnChangeMoving and OnTeleported
 * subscribers.
 */
namespace Core.GameLogic.Aspects
{
    using Core.ComplexValue;
    using Core.GameLogic.Aspects.Configs;
    using Core.GameLogic.Aspects.Movable.Helpers;
    using Core.GameLogic.GameObjects;
    using UnityEngine;
    using System;
    using UnityHelpers.NetworkExtension;
    using UnityEngine.Networking;
    using Core.GameLogic.GameModes;

    [NetworkAspectProcessor(GameObjectType.Projectile, GameObjectType.Unit)]
    public class ToPointMovableAspect : BaseSwitchableNetworkAspect, IMovableAspect, ISerializer
    {
        private const float CONTRACTIONFORCE = .1f; // Сила стягивания к предполагаемой точке

        public System.Action<bool> OnChangeMoving { get; set; }
        public System.Action OnTeleported { get; set; }
        /// <summary>
        /// Compares the squared length with 0.01, so anything within 0.1 units of Destination
        /// counts as stopped. Update uses the same threshold.
        /// </summary>
        public bool IsMoving
        {
            get
            {
                return (Destination - transform.position).sqrMagnitude >= 0.01f;
            }
        }
        public ComplexBoolValue IsFlyMode { get; }
        /// <summary>
        /// Base value 1; StartAspect sets it again for the owner's user id.
        /// </summary>
        public ComplexFloatValue MoveModificator { get; } = new ComplexFloatValue(1, true);
        public ComplexFloatValue MaxSpeedModificator { get; }

        public Vector3 ServerPosition
        {
            get
            {
                return serverPosition.CurrentValue;
            }
            set
            {
                serverPosition.CurrentValue = value;
            }
        }

        /// <summary>
        /// Synced copy of where the object should be. Update also advances it locally between
        /// updates.
        /// </summary>
        SerializableCompressedVector3 serverPosition = new SerializableCompressedVector3(Vector3.zero, true);

        private Vector3 Destination
        {
            get
            {
                return destination.CurrentValue;
            }
            set
            {
                destination.CurrentValue = value;
            }
        }

        /// <summary>
        /// Target point received through synchronization; this class never sets it after
        /// StartAspect.
        /// </summary>
        SerializableCompressedVector3 destination = new SerializableCompressedVector3(Vector3.zero, true);

        public Vector3 MovementDirection { get; private set; }
        public float BaseSpeed { get { return Config.FlyingSpeed; } }
        /// <summary>
        /// Not available here: the getter logs and returns 0.
        /// </summary>
        public float Factor
        {
            get
            {
                Debug.LogError("You try get Factor at client!");
                return 0f;
            }
        }
        public ComplexBoolValue StopModificator { get; } = new ComplexBoolValue(false, true);
        public ComplexBoolValue FixedInputDirectionModificator { get; }
        public ComplexBoolValue FixedDirectionModificator { get; }
        public ComplexBoolValue IsGhost { get; }

        private ToPointMovableAspectConfig Config
        {
            get { return GetConfig<ToPointMovableAspectConfig>(); }
        }

        /// <summary>
        /// TeleportTo and SetModeOfMovement only log an error; callers get no change in movement.
        /// </summary>
        public void TeleportTo(Vector3 point, TeleportType teleportType, bool checkMovSpeed)
        {
            Debug.LogError("NOT IMPLEMENTED TELEPORT!");
        }

        public void SetModeOfMovement(ModeOfMovement movementMode, Vector3 movementDirection)
        {
            Debug.LogError("NOT IMPLEMENTED SetModeOfMovement!");
        }

        public override void StartAspect()
        {
            base.StartAspect();

            MoveModificator.InitializeValue(new ComplexFloatData { BaseValue = 1 }, Owner.UserId);
            StopModificator.InitializeValue(new ComplexBoolData { BaseValue = false }, Owner.UserId);

            // Both points start at Vector3.zero, so seeding them with the spawn position keeps the
            // object still until a new Destination arrives.
            ServerPosition = Destination = transform.position;
        }

        public override void Release()
        {
            // Modifiers are released and subscribers dropped, so the released aspect holds no
            // references to its listeners.
            MoveModificator.Release();
            StopModificator.Release();

            OnChangeMoving = null;
            OnTeleported = null;
        }

        public override void InitializeSerializableVariables()
        {
            // These three are registered with the base network aspect. StopModificator is
            // initialized in StartAspect but not registered here.
            AddNewVariable(MoveModificator);
            AddNewVariable(serverPosition);
            AddNewVariable(destination);
        }

        public override void CopyEvents(IAspect oldRealization)
        {
            // Carries listeners over from the realization being replaced, so subscribers keep
            // receiving events after the switch.
            var oldMovable = oldRealization.Cast<IMovableAspect>();
            OnChangeMoving = oldMovable.OnChangeMoving;
            OnTeleported = oldMovable.OnTeleported;
        }

        public void AppendPhisicForce(Vector3 force, float minimalTime)
        {
            Debug.LogError("Phisic Force isn't supported in ToPoint!");
        }

        public void AppendPhisycAffector(PhisycEffector affector)
        {
            Debug.LogError("AppendPhisyc Affector isn't supported in ToPoint!");
        }

        public void AppendWarpEffector(WarpMoveEffector effector)
        {
            Debug.LogError("AppendWarpEffector");
        }

        public void DisposeWarpEffect(int hashSet)
        {
            Debug.LogError("DisposeWarpEffect");
        }

        public float MoveSpeedSynchronical { get; }

        /// <summary>
        /// Destination arrives only through synchronization, so both setters just log.
        /// </summary>
        public void SetDestination(Vector3 newDestination, bool recalculatePath = false)
        {
            Debug.LogError("You try set Destination at client!");
        }

        public void SetDestinationTarget(IGameObject targetDestination, bool recalculatePath = false)
        {
            Debug.LogError("You try set Destination at client!");
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = Color.red;
            // Red marks Destination and yellow marks ServerPosition, both raised one unit.
            Gizmos.DrawSphere(Destination + Vector3.up, .5f);
            Gizmos.color = Color.yellow;
            Gizmos.DrawSphere(ServerPosition + Vector3.up, .5f);
        }

        protected void Update()
        {
            // The direction updates only while the target is more than 0.1 units away, so at rest
            // it keeps its last value instead of becoming zero.
            Vector3 targetPath = Destination - transform.position;
            if (targetPath.sqrMagnitude >= 0.01f)
            {
                MovementDirection = targetPath.normalized;
            }

            // The step length is Time.deltaTime * BaseSpeed; for example, a speed of 10 at 60
            // frames per second gives about 0.167 units per frame.
            transform.position = transform.position.PrecisionMove(Destination, Time.deltaTime * BaseSpeed);
            // Within BadDistance the object is pulled 10 percent of the way to ServerPosition each
            // frame, so a gap of 1 shrinks to 0.9. Beyond that distance it snaps straight there.
            if (Vector3.Distance(ServerPosition, transform.position) <= Config.BadDistance)
            {
                transform.position = Vector3.Lerp(transform.position, ServerPosition, CONTRACTIONFORCE);
            }
            else
            {
                transform.position = ServerPosition;
            }
            // ServerPosition moves after the correction, toward Destination by the same step, so
            // it keeps tracking the path between network updates.
            ServerPosition = ServerPosition.PrecisionMove(Destination, Time.deltaTime * BaseSpeed);
        }

        #region UNET

        private void UNetVersion()
        {

        }


        /// <summary>
        /// Adds nothing beyond the base serialization.
        /// </summary>
        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            bool wroteSyncVar = false;

            wroteSyncVar |= base.OnSerialize(writer, forceAll);

            return wroteSyncVar;
        }

        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            base.OnDeserialize(reader, initialState);
        }

        #endregion
    }
}
