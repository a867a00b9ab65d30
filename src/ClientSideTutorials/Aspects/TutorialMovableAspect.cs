/*
 * Rigidbody-driven movement for tutorial units. Input comes from the movement joystick for
 * user-owned units, where press and release toggle IsMoving and drag sets MovementDirection. It
 * can also come from a NavMeshMoveHelper once SetDestination turns on MoveToPoint. Each physics
 * step, FixedUpdate eases currentSpeed toward the configured maximum or toward zero and writes
 * speed times direction to the rigidbody. ForbidToMove, set by the stun affector, halts all of
 * this.
 */
using System;
using Core.ComplexValue;
using Core.GameLogic;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Movable.Helpers;
using Core.GameLogic.Behaviours;
using Core.GameLogic.GameObjects;
using ClientSideTutorials.Scripts.Tutorial.Elements;
using Core.UI.SlotsElements;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Networking;
using Random = UnityEngine.Random;

namespace ClientSideTutorials.Aspects
{
    public class TutorialMovableAspect : BaseAspect, IMovableAspect
    {
        private Rigidbody rigidBody = null;
        public Vector3 MovementDirection { get; private set; }
        private float currentSpeed;
        private NavMeshMoveHelper navMeshHelper;
        private bool forbidToMove;
        public bool MoveToPoint;

        private TutorialMovableAspectConfig Config => GetConfig<TutorialMovableAspectConfig>();
        public bool IsMoving { get; set; }
        
        /// <summary>
        /// Looks up the owner's Rigidbody lazily and caches it once found; a missing body is looked
        /// up again on every access.
        /// </summary>
        private Rigidbody RigidBody => rigidBody != null ? rigidBody : rigidBody = ((IMonoBehaviour)Owner).gameObject.GetComponent<Rigidbody>();

        public bool ForbidToMove
        {
            get { return forbidToMove; }
            set
            {
                forbidToMove = value;
                // Forbidding also zeroes velocity at once, since FixedUpdate then returns early
                // and would otherwise leave the last velocity on the body.
                if (forbidToMove && RigidBody != null)
                {
                    RigidBody.velocity = Vector3.zero;
                }
            }
        }

        public override void AllAspectsStarted()
        {
            if (Config.IsBelongsToUser)
            {
                TutorialControlHandler.Instance.MovementJoystick.Subscribe(JoysticksType.MovementJoystick, OnJoystickDownMethod,
                    OnJoystickUpMethod, OnJoystickMoveMethod);
            }

            // Only one helper is made per aspect; its direction events are applied only while
            // IsMoving is true.
            if (navMeshHelper == null && Config.InitializeNavmeshHelper)
            {
                navMeshHelper = new NavMeshMoveHelper();
                navMeshHelper.Initialize(Owner);
                navMeshHelper.OnChangeMovementDirection += vector3 =>
                {
                    if (IsMoving)
                    {
                        MovementDirection = vector3;
                    }
                };
            }
        }

        private void OnJoystickMoveMethod(Vector3 vector3)
        {
            MovementDirection = vector3;
        }

        private void OnJoystickDownMethod()
        {
            IsMoving = true;
            OnChangeMoving?.Invoke(IsMoving);
        }

        private void OnJoystickUpMethod()
        {
            IsMoving = false;
            OnChangeMoving?.Invoke(IsMoving);
        }

        private void FixedUpdate()
        {
            if (RigidBody == null)
            {
                return;
            }

            if (ForbidToMove)
            {
                return;
            }

            // Navmesh movement forces IsMoving on every step while MoveToPoint is set, and nothing
            // in this class clears MoveToPoint.
            if (MoveToPoint && navMeshHelper != null)
            {
                navMeshHelper.UpdateMovement();
                IsMoving = true;
            }

            if (IsMoving)
            {
                // Mathf.Lerp clamps its factor to 0..1. With MaxSpeed 10, coefficient 5 and a 0.02
                // s step, each step closes 10% of the gap, so speed goes 0, 1, 1.9, 2.71 from
                // rest.
                currentSpeed = Mathf.Lerp(currentSpeed, Config.MaxSpeed,
                    Time.fixedDeltaTime * Config.IncreaseSpeedCoefficient);
            }
            else
            {
                currentSpeed = Mathf.Lerp(currentSpeed, 0,
                    Time.fixedDeltaTime * Config.DeacreaseSpeedCoefficient);
            }

            // MovementDirection is used as given, so its length scales the velocity. It keeps its
            // last value after release, which lets the unit glide to a stop along it.
            var velocity = currentSpeed * MovementDirection;
            RigidBody.velocity = velocity;
        }

        public void OnDeserialize(NetworkReader networkReader, bool isInitialState)
        {
        }

        public override void Release()
        {
        }

        public Action<bool> OnChangeMoving { get; set; }
        public Action OnTeleported { get; set; }
        public ComplexBoolValue IsFlyMode { get; }
        public Vector3 Destination { get; }
        public Vector3 StartingPoint { get; }
        public float Factor { get; }
        public ComplexFloatValue MoveModificator { get; }
        public ComplexFloatValue MaxSpeedModificator { get; }
        public ComplexBoolValue StopModificator { get; }
        public ComplexBoolValue FixedInputDirectionModificator { get; }
        public ComplexBoolValue FixedDirectionModificator { get; }
        public ComplexBoolValue IsGhost { get; }

        public void TeleportTo(Vector3 point, TeleportType teleportType, bool checkMovSpeed)
        {
        }

        public void SetDestination(Vector3 newDestination, bool recalculatePath = false)
        {
            this.MoveToPoint = true;
            // With no helper (config disabled), MoveToPoint is still set, but nothing steers the
            // unit.
            navMeshHelper?.MoveToPoint(newDestination, recalculatePath);
        }

        public void SetDestinationTarget(IGameObject targetDestination, bool recalculatePath = false)
        {
        }

        public void AppendPhisicForce(Vector3 force, float minimalTime = 0)
        {
        }

        public void AppendPhisycAffector(PhisycEffector affector)
        {
        }

        public void AppendWarpEffector(WarpMoveEffector effector)
        {
        }

        public void DisposeWarpEffect(int hashSet)
        {
        }

        public float MoveSpeedSynchronical { get; }
    }
}
