namespace Core.GameLogic.Aspects
{
    using System;
    using System.Collections.Generic;
    using Core.ComplexValue;
    using Core.GameLogic.Aspects.Configs;
    using Core.GameLogic.Aspects.Movable.Helpers;
    using Core.GameLogic.GameModes;
    using Core.GameLogic.GameObjects;
    using UnityEngine;
    using UnityHelpers.NetworkExtension;

    /// <summary>
    /// Walking movement of a unit on the client. The server sends its position, the direction it
    /// moves in, its speed and its mode; between updates the unit and the server point both move on
    /// in that direction, and the unit is pulled to the server point (or snapped to it when it
    /// drifts past BadDistance). A destination set here is walked to locally.
    /// </summary>
    [NetworkAspectProcessor(GameObjectType.Unit)]
    public class ClassicMovableAspect : BaseSwitchableNetworkAspect, IMovableAspect
    {
        /// <summary>
        /// Share of the remaining gap to the server point closed each frame.
        /// </summary>
        private const float CONTRACTIONFORCE = .1f;

        /// <summary>
        /// A drift from the server point beyond this snaps the unit to it.
        /// </summary>
        private const float BadDistance = 2f;

        private readonly SerializableCompressedVector3 serverPosition = new SerializableCompressedVector3(Vector3.zero, true);
        private readonly SerializableCompressedVector3 movementDirection = new SerializableCompressedVector3(Vector3.zero, true);
        private readonly SerializableFloat moveSpeed = new SerializableFloat(0f, true);
        private readonly SerializableByte modeOfMovement = new SerializableByte(0, true);

        private readonly ComplexFloatValue movementSpeed = new ComplexFloatValue(0f, false);
        private readonly ComplexFloatValue maxSpeed = new ComplexFloatValue(0f, false);

        private Vector3? destination;
        private IGameObject destinationTarget;
        private bool isMoving;

        private ClassicMovableAspectConfig Config => GetConfig<ClassicMovableAspectConfig>();

        public Action<bool> OnChangeMoving { get; set; }
        public Action OnTeleported { get; set; }

        public bool IsMoving => isMoving;

        public ComplexBoolValue IsFlyMode { get; } = new ComplexBoolValue(false, true);
        public ComplexFloatValue MoveModificator { get; } = new ComplexFloatValue(1f, true);
        public ComplexFloatValue MaxSpeedModificator { get; } = new ComplexFloatValue(1f, true);
        public ComplexBoolValue StopModificator { get; } = new ComplexBoolValue(false, true);
        public ComplexBoolValue FixedInputDirectionModificator { get; } = new ComplexBoolValue(false, true);
        public ComplexBoolValue FixedDirectionModificator { get; } = new ComplexBoolValue(false, true);
        public ComplexBoolValue IsGhost { get; } = new ComplexBoolValue(false, true);

        /// <summary>
        /// Direction the unit is told to move in (by the server, or toward its destination).
        /// </summary>
        public Vector3 MovementDirection => movementDirection.CurrentValue;

        /// <summary>
        /// Direction the unit really moved in during the last frame; zero when it stood still.
        /// </summary>
        public Vector3 RealMovementDirection { get; private set; }

        public ModeOfMovement ModeOfMovement => (ModeOfMovement) modeOfMovement.CurrentValue;

        /// <summary>
        /// Keys of the warp effects now bending the movement.
        /// </summary>
        public HashSet<int> WarpMoveEffector { get; } = new HashSet<int>();

        public float MoveSpeedSynchronical => moveSpeed.CurrentValue;

        /// <summary>
        /// Speed in units per second: the config speed times the move modifier, capped by the max
        /// speed; zero while stopped.
        /// </summary>
        private float CurrentSpeed
        {
            get
            {
                if (StopModificator.CurrentValue)
                    return 0f;

                var speed = movementSpeed.CurrentValue * MoveModificator.CurrentValue;
                return Mathf.Min(speed, maxSpeed.CurrentValue * MaxSpeedModificator.CurrentValue);
            }
        }

        /// <summary>
        /// Current speed as a share of the config speed.
        /// </summary>
        public float Factor => movementSpeed.CurrentValue > 0f ? CurrentSpeed / movementSpeed.CurrentValue : 0f;

        public override void StartAspect()
        {
            base.StartAspect();

            Config.MovementSpeed.InitializeValue(movementSpeed, Owner.UserId);
            Config.MaxSpeed.InitializeValue(maxSpeed, Owner.UserId);
            MoveModificator.InitializeValue(new ComplexFloatData { BaseValue = 1f }, Owner.UserId);
            MaxSpeedModificator.InitializeValue(new ComplexFloatData { BaseValue = 1f }, Owner.UserId);
            StopModificator.InitializeValue(new ComplexBoolData { BaseValue = false }, Owner.UserId);
            IsFlyMode.InitializeValue(new ComplexBoolData { BaseValue = false }, Owner.UserId);
            IsGhost.InitializeValue(new ComplexBoolData { BaseValue = false }, Owner.UserId);
            FixedInputDirectionModificator.InitializeValue(new ComplexBoolData { BaseValue = false }, Owner.UserId);
            FixedDirectionModificator.InitializeValue(new ComplexBoolData { BaseValue = false }, Owner.UserId);

            serverPosition.CurrentValue = transform.position;
            enabled = true;
        }

        public override void Release()
        {
            movementSpeed.Release();
            maxSpeed.Release();
            MoveModificator.Release();
            MaxSpeedModificator.Release();
            StopModificator.Release();
            IsFlyMode.Release();
            IsGhost.Release();
            FixedInputDirectionModificator.Release();
            FixedDirectionModificator.Release();

            WarpMoveEffector.Clear();
            destination = null;
            destinationTarget = null;
            isMoving = false;
            RealMovementDirection = Vector3.zero;

            OnChangeMoving = null;
            OnTeleported = null;
        }

        /// <summary>
        /// The order here is the order of the synced values on the wire.
        /// </summary>
        public override void InitializeSerializableVariables()
        {
            AddNewVariable(MoveModificator);
            AddNewVariable(MaxSpeedModificator);
            AddNewVariable(StopModificator);
            AddNewVariable(IsFlyMode);
            AddNewVariable(IsGhost);
            AddNewVariable(FixedInputDirectionModificator);
            AddNewVariable(FixedDirectionModificator);
            AddNewVariable(serverPosition);
            AddNewVariable(movementDirection);
            AddNewVariable(moveSpeed);
            AddNewVariable(modeOfMovement);
        }

        public override void CopyEvents(IAspect oldRealization)
        {
            var oldMovable = oldRealization.Cast<IMovableAspect>();
            OnChangeMoving = oldMovable.OnChangeMoving;
            OnTeleported = oldMovable.OnTeleported;
        }

        public void SetDestination(Vector3 newDestination, bool recalculatePath = false)
        {
            destinationTarget = null;
            destination = newDestination;
        }

        public void SetDestinationTarget(IGameObject targetDestination, bool recalculatePath = false)
        {
            destinationTarget = targetDestination;
            destination = targetDestination?.Position;
        }

        public void TeleportTo(Vector3 point, TeleportType teleportType, bool checkMovSpeed)
        {
            transform.position = point;
            serverPosition.CurrentValue = point;
            destination = null;
            destinationTarget = null;
            OnTeleported?.Invoke();
        }

        public void AppendPhisycAffector(PhisycEffector affector)
        {
            affector.StartAffectFor(transform);
        }

        public void DisposeWarpEffect(int hashSet)
        {
            WarpMoveEffector.Remove(hashSet);
        }

        protected void Update()
        {
            var startPosition = transform.position;
            var step = Time.deltaTime * CurrentSpeed;

            if (destinationTarget != null && !destinationTarget.IsDestroyed)
            {
                destination = destinationTarget.Position;
            }

            if (destination.HasValue)
            {
                var path = destination.Value - transform.position;
                path.y = 0f;
                if (path.magnitude <= Config.NavMeshStoppingDistance)
                {
                    destination = null;
                    destinationTarget = null;
                    movementDirection.CurrentValue = Vector3.zero;
                }
                else
                {
                    movementDirection.CurrentValue = path.normalized;
                    transform.position = transform.position.PrecisionMove(destination.Value, step);
                    serverPosition.CurrentValue = transform.position;
                }
            }
            else
            {
                var serverStep = Time.deltaTime * MoveSpeedSynchronical;
                var predicted = serverPosition.CurrentValue + MovementDirection * serverStep;
                transform.position += MovementDirection * serverStep;

                transform.position = Vector3.Distance(predicted, transform.position) <= BadDistance
                    ? Vector3.Lerp(transform.position, predicted, CONTRACTIONFORCE)
                    : predicted;
                serverPosition.CurrentValue = predicted;
            }

            var moved = transform.position - startPosition;
            moved.y = 0f;
            RealMovementDirection = moved.sqrMagnitude > 0.0001f ? moved.normalized : Vector3.zero;

            var nowMoving = RealMovementDirection != Vector3.zero;
            if (nowMoving != isMoving)
            {
                isMoving = nowMoving;
                OnChangeMoving?.Invoke(isMoving);
            }
        }
    }
}
