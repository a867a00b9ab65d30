/*
 * Moves a projectile along a fixed curve. StartAspect resets the modifiers, records the start pose
 * and enables the component. Each Update then advances an elapsed time scaled by MoveModificator,
 * turns it into progress against the flying time and places the owner at the curve point for that
 * progress. startPosition is shared by Update and TeleportTo, so a teleport shifts the rest of the
 * path instead of snapping back. The flight stops by itself once progress reaches 1.
 */
namespace Core.GameLogic.Aspects
{
    using System;
    using Core.ComplexValue;
    using Core.GameLogic.Aspects.Configs;
    using Core.GameLogic.GameObjects;
    using UnityEngine;

    /// <summary>
    /// Flies the owner along its config's movement curve: the curve, read from 0 to 1 over the
    /// flying time, gives the offset from the start point in the frame the owner faced at start.
    /// The path is fixed, so destinations can't be set; MoveModificator scales the pace and
    /// StopModificator holds the owner where it is.
    /// </summary>
    [NetworkAspectProcessor(GameObjectType.Projectile)]
    public class TrajectoryMovableAspect : BaseSwitchableNetworkAspect, IMovableAspect
    {
        /// <summary>
        /// Seconds the curve takes from 0 to 1 at pace 1; set from the config in StartAspect.
        /// </summary>
        private readonly ComplexFloatValue flyingTime = new ComplexFloatValue(1f);
        private Vector3 startPosition;
        private Quaternion startRotation;
        private float elapsedTime;
        private bool isMoving;

        private TrajectoryMovableAspectConfig Config => GetConfig<TrajectoryMovableAspectConfig>();

        public Action<bool> OnChangeMoving { get; set; }
        public Action OnTeleported { get; set; }

        public bool IsMoving
        {
            get => isMoving;
            // Raises OnChangeMoving only on a real change, so repeated assignments of the same
            // value stay silent.
            private set
            {
                if (isMoving == value)
                    return;

                isMoving = value;
                OnChangeMoving?.Invoke(isMoving);
            }
        }

        public Vector3 MovementDirection { get; private set; }
        public ComplexBoolValue IsFlyMode { get; } = new ComplexBoolValue(false, true);

        /// <summary>
        /// The pace along the path: the move modificator while flying, zero when stopped or landed.
        /// </summary>
        public float Factor => IsMoving && !StopModificator.CurrentValue ? MoveModificator.CurrentValue : 0f;

        public ComplexFloatValue MoveModificator { get; } = new ComplexFloatValue(1f, true);
        public ComplexFloatValue MaxSpeedModificator { get; } = new ComplexFloatValue(1f, true);
        public ComplexBoolValue StopModificator { get; } = new ComplexBoolValue(false, true);
        public ComplexBoolValue FixedInputDirectionModificator { get; } = new ComplexBoolValue(false, true);
        public ComplexBoolValue FixedDirectionModificator { get; } = new ComplexBoolValue(false, true);
        public ComplexBoolValue IsGhost { get; } = new ComplexBoolValue(false, true);

        /// <summary>
        /// Distance covered in the last frame per second.
        /// </summary>
        public float MoveSpeedSynchronical { get; private set; }

        public override void StartAspect()
        {
            base.StartAspect();

            // This writes into the config's own FlyingTimeData, so its base always follows
            // FlyingTime before the value is built from it.
            Config.FlyingTimeData.BaseValue = Config.FlyingTime;
            flyingTime.InitializeValue(Config.FlyingTimeData, Owner.UserId);
            MoveModificator.InitializeValue(new ComplexFloatData { BaseValue = 1f }, Owner.UserId);
            MaxSpeedModificator.InitializeValue(new ComplexFloatData { BaseValue = 1f }, Owner.UserId);
            StopModificator.InitializeValue(new ComplexBoolData { BaseValue = false }, Owner.UserId);
            IsFlyMode.InitializeValue(new ComplexBoolData { BaseValue = false }, Owner.UserId);
            IsGhost.InitializeValue(new ComplexBoolData { BaseValue = false }, Owner.UserId);
            FixedInputDirectionModificator.InitializeValue(new ComplexBoolData { BaseValue = false }, Owner.UserId);
            FixedDirectionModificator.InitializeValue(new ComplexBoolData { BaseValue = false }, Owner.UserId);

            // Each curve offset is rotated by startRotation and added to startPosition for the
            // whole flight, so turning the owner later does not bend the path.
            startPosition = transform.position;
            startRotation = transform.rotation;
            elapsedTime = 0f;
            IsMoving = true;
            // Re-enables the component so Update runs again after a restart.
            enabled = true;
        }

        public override void Release()
        {
            flyingTime.Release();
            MoveModificator.Release();
            MaxSpeedModificator.Release();
            StopModificator.Release();
            IsFlyMode.Release();
            IsGhost.Release();
            FixedInputDirectionModificator.Release();
            FixedDirectionModificator.Release();

            // Sets the field rather than the property, so release raises no OnChangeMoving; the
            // next StartAspect's IsMoving = true then counts as a change and fires it.
            isMoving = false;
            MovementDirection = Vector3.zero;
            MoveSpeedSynchronical = 0f;

            OnChangeMoving = null;
            OnTeleported = null;
        }

        /// <summary>
        /// The order here is the order of the synced values on the wire.
        /// </summary>
        public override void InitializeSerializableVariables()
        {
            // Only these two values are synced; flyingTime and the other modifiers stay local to
            // each side.
            AddNewVariable(MoveModificator);
            AddNewVariable(StopModificator);
        }

        public override void CopyEvents(IAspect oldRealization)
        {
            // Carries the subscribers over from the replaced realization, so listeners keep
            // receiving moving and teleport events.
            var oldMovable = oldRealization.Cast<IMovableAspect>();
            OnChangeMoving = oldMovable.OnChangeMoving;
            OnTeleported = oldMovable.OnTeleported;
        }

        public void SetDestinationTarget(IGameObject targetDestination, bool recalculatePath = false)
        {
            Debug.LogError("A trajectory has no destination to set!");
        }

        public void SetDestination(Vector3 newDestination, bool recalculatePath = false)
        {
            Debug.LogError("A trajectory has no destination to set!");
        }

        /// <summary>
        /// The rest of the path is carried over to the new point.
        /// </summary>
        public void TeleportTo(Vector3 point, TeleportType teleportType, bool checkMovSpeed)
        {
            // Example: start at (0,0,0), owner at (5,0,0), teleport to (5,0,10) moves the start to
            // (0,0,10), so the next Update keeps the same curve offset from the new base.
            startPosition += point - transform.position;
            transform.position = point;
            OnTeleported?.Invoke();
        }

        public void AppendPhisycAffector(PhisycEffector affector)
        {
            affector.StartAffectFor(transform);
        }

        public void DisposeWarpEffect(int hashSet)
        {
            Debug.LogError("A trajectory has no warp effects to dispose!");
        }

        protected void Update()
        {
            // While stopped, elapsedTime does not advance, so the flight resumes from the same
            // progress once StopModificator clears.
            if (!IsMoving || StopModificator.CurrentValue)
            {
                MoveSpeedSynchronical = 0f;
                return;
            }

            // Example: deltaTime 0.02 and MoveModificator 0.5 add 0.01; with a flying time of 2,
            // one real second gives progress 0.25.
            elapsedTime += Time.deltaTime * MoveModificator.CurrentValue;
            // A flying time of zero or less jumps straight to progress 1, so the owner lands on
            // this frame.
            var progress = flyingTime.CurrentValue > 0f ? Mathf.Clamp01(elapsedTime / flyingTime.CurrentValue) : 1f;

            var newPosition = startPosition + startRotation * Config.MovementCurve.Evaluate(progress);
            var step = newPosition - transform.position;
            // A frame with no step keeps the last direction instead of zeroing it.
            if (step.sqrMagnitude > 0f)
            {
                MovementDirection = step.normalized;
            }

            // Guards the division when deltaTime is zero, such as while the game is paused.
            MoveSpeedSynchronical = Time.deltaTime > 0f ? step.magnitude / Time.deltaTime : 0f;
            transform.position = newPosition;

            // The owner is first placed at the curve's end point, and only then does movement end;
            // later Updates return early.
            if (progress >= 1f)
            {
                IsMoving = false;
            }
        }
    }
}
