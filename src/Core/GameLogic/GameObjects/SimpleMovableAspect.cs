/*
 * Moves a networked unit or projectile through a queue of submitted movement tasks, one at a time.
 * SubmitTask (called directly, through SetDestination or SetDestinationTarget, or from the server
 * through the RpcSubmitTask client RPC) enqueues tasks. Each Update turns the next queued task
 * into an offsetter and stores the point it yields in lastTaskTarget. It then moves the transform
 * toward that point and applies the configured spin or facing. Factor and IsMoving report progress
 * across all tasks submitted since the last clear, while the physics, warp, teleport and steering
 * members of the movable interface only log an error.
 */
using System;
using System.Collections.Generic;
using Core.ComplexValue;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Movable.Helpers;
using Core.GameLogic.Aspects.Util;
using UnityEngine;
using UnityEngine.Networking;
using WeaponSystem.Helpers;

namespace Core.GameLogic.GameObjects
{
    [NetworkAspectProcessor(GameObjectType.Unit, GameObjectType.Projectile)]
    public class SimpleMovableAspect : BaseSwitchableNetworkAspect, IMovableExtensionAspect
    {
        private const float IMPULCE_TASK_MIN_SPEED = 2f;
        private const float IMPULCE_TASK_FLOOR_NORMAL_DETECTOR = 0.5f;
        private const float IMPULCE_TASK_PRELOAD_TIME = 1f;
        private const float IMPULCE_TASK_TICK_TIMEOUT = 0.05f;
        private const float IMPULCE_TASK_MIN_HEIGHT = -50f;
        /// <summary>
        /// Tasks waiting to start; the running task has already been dequeued into offsetter.
        /// </summary>
        private readonly Queue<SimpleMovableTask> tasks = new Queue<SimpleMovableTask>();

        public SimpleMovableAspectConfig Config => GetConfig<SimpleMovableAspectConfig>();
        public float DefaultSpeed => Config.DefaultSpeed;
        private UpdateOffsetter offsetter;
        private IDisposable disp;
        /// <summary>
        /// Tasks submitted since the last ClearTasks, including ones already dequeued; Factor
        /// divides by it.
        /// </summary>
        private int tasksCount;
        /// <summary>
        /// The offsetter that BY_DIRECTION_STATIC last aimed the object along, so each task sets
        /// the facing only once.
        /// </summary>
        private UpdateOffsetter lastRotatedOffsetter;
        private static int kRpcRpcSubmitTask;

        /// <summary>
        /// Spin per second, chosen on the first rotating update after a start.
        /// </summary>
        private Vector3? rotationConstant;

        /// <summary>
        /// Where the current task puts the object now.
        /// </summary>
        private Vector3 lastTaskTarget;

        public override void StartAspect()
        {
            ClearTasks();
            // Cleared so the next rotating update picks a fresh spin, which matters for
            // RANDOM_CONSTANT.
            rotationConstant = null;
            // Seeding the target with the current position keeps the lerp in UpdatePosition from
            // pulling the object toward a stale target before any task runs.
            lastTaskTarget = Owner.Position;
        }

        public override void Release()
        {
            // Does nothing when no subscription was stored.
            disp?.Dispose();
        }

        public void ClearTasks()
        {
            tasks.Clear();
            tasksCount = 0;
            // Dropping offsetter also stops the running task, so Factor and IsMoving fall back to
            // 0 and false.
            offsetter = null;
        }

        private void Update()
        {
            // Position runs first so that rotation sees this frame's offsetter, including one that
            // was just dequeued.
            UpdatePosition();
            UpdateRotation();
        }

        private void UpdatePosition()
        {
            // The queue is read only when offsetter tests false; in this class it is reset only by
            // ClearTasks, so that test decides when the next queued task starts.
            if (offsetter)
            {
                lastTaskTarget = offsetter.Update();
            }
            else if (tasks.Count > 0)
            {
                offsetter = tasks.Dequeue().ToOffsetter();
                lastTaskTarget = offsetter.Update();
            }

            // With a lerp factor, each frame covers deltaTime*LerpFactor of the remaining gap: at
            // 0.02 s and a factor of 10 that is 20%. The object keeps easing toward the last
            // target even with no task, and Lerp clamps, so a product above 1 snaps.
            if (Config.LerpFactor > 0f)
            {
                var pos = Vector3.Lerp(transform.position, lastTaskTarget, Time.deltaTime * Config.LerpFactor);
                transform.position = pos;
            }
            else if (offsetter)
            {
                // Without lerp the object snaps to the target, but only while a task is running.
                transform.position = lastTaskTarget;
            }
        }

        private void UpdateRotation()
        {
            // Rotation stops when no task is in progress unless the config keeps it going.
            if (!IsMoving && !Config.DoNotStopRotationAtTheEndTasks)
            {
                return;
            }

            if (
                Config.RotationType == SimpleMovableRotationType.CONSTANT ||
                Config.RotationType == SimpleMovableRotationType.RANDOM_CONSTANT)
            {
                if (rotationConstant == null)
                {
                    // CONSTANT uses RotationValue as degrees per second per axis; RANDOM_CONSTANT
                    // picks a random axis whose length is at most RotationValue's magnitude. The
                    // choice holds until StartAspect resets it.
                    rotationConstant = Config.RotationType == SimpleMovableRotationType.CONSTANT
                        ? Config.RotationValue
                        : UnityEngine.Random.insideUnitSphere * Config.RotationValue.magnitude;
                    Debug.Log($"Rotate vector = {rotationConstant}");
                }
                transform.Rotate((Vector3)rotationConstant * Time.deltaTime);
            }
            else if (Config.RotationType == SimpleMovableRotationType.BY_DIRECTION_STATIC &&
                     offsetter != null && lastRotatedOffsetter != offsetter)
            {
                // Faces along the task's begin-to-end direction, using RotationValue as the up
                // vector unless it is zero.
                transform.rotation = Quaternion.LookRotation(
                    offsetter.EndPoint - offsetter.BeginPoint,
                    MathHelper.IsZero(Config.RotationValue) ? Vector3.up : Config.RotationValue
                );
                lastRotatedOffsetter =
                    offsetter;
            }
        }


        #region IMovableAspect implementation

        /// <summary>
        /// When idle this is the owner's own position, so MovementDirection becomes the zero
        /// vector.
        /// </summary>
        private Vector3 Destination => offsetter?.EndPoint ?? Owner.Position;

        /// <summary>
        /// Carries the event handlers over from the replaced implementation so subscribers keep
        /// receiving move and teleport notifications.
        /// </summary>
        public override void CopyEvents(IAspect oldRealization)
        {
            var oldMovable = oldRealization.Cast<IMovableAspect>();
            OnChangeMoving = oldMovable.OnChangeMoving;
            OnTeleported = oldMovable.OnTeleported;
        }

        /// <summary>
        /// Overall progress is finished tasks plus the current task's fraction, divided by tasks
        /// submitted. With 3 submitted, 2 still queued and the current one at 0.5: (0.5 + 3-1-2)/3
        /// ≈ 0.17. Before the first dequeue, 3-1-3 = -1 is clamped to 0, and with nothing submitted
        /// the divisor is clamped to 1.
        /// </summary>
        public float Factor => Mathf.Max(0f,
                                           FactorCurrentTask + (tasksCount - 1 - tasks.Count)) / Mathf.Max(1f,
                                           tasksCount);

        public float FactorCurrentTask => offsetter?.Proccess ?? 0f;
        /// <summary>
        /// False both before the first task is dequeued (Factor 0) and once the last task completes
        /// (Factor 1).
        /// </summary>
        public bool IsMoving => Factor > 0f && Factor < 1f;
        public ComplexBoolValue FixedDirectionModificator { get; }
        public ComplexBoolValue IsGhost { get; }
        public Vector3 MovementDirection => (Destination - Owner.Position).normalized;
        public Action<bool> OnChangeMoving { get; set; }
        public ComplexBoolValue IsFlyMode { get; }
        public ComplexFloatValue MoveModificator { get; }
        public ComplexFloatValue MaxSpeedModificator { get; }
        public ComplexBoolValue StopModificator { get; }
        public ComplexBoolValue FixedInputDirectionModificator { get; }

        public void AppendPhisicForce(Vector3 force)
        {
            NotImplementedMessage("AppendPhisicForce");
        }

        public void AppendPhisycAffector(PhisycEffector affector)
        {
            NotImplementedMessage("AppendPhisycAffector");
        }

        public void AppendWarpEffector(WarpMoveEffector effector)
        {
            NotImplementedMessage("AppendWarpEffector");
        }

        public void DisposeWarpEffect(int hashSet)
        {
            NotImplementedMessage("DisposeWarpEffect");
        }

        public float MoveSpeedSynchronical { get; }

        public void SetModeOfMovement(Aspects.Movable.Helpers.ModeOfMovement movementMode,
            Vector3 movementDirection)
        {
            NotImplementedMessage("SetModeOfMovement");
        }

        public void SetMovementDirection(Vector3 movementDirection,
            bool useClientPrediction = false, double time = -1f)
        {
            NotImplementedMessage("SetMovementDirection");
        }


        public void SetDestination(Vector3 newDestination, bool recalculatePath = false)
        {
            // The null cast selects the Point constructor taking an IGameObject; because append is
            // false, any queued tasks are replaced.
            SubmitTask(new SimpleMovableTask(new SimpleMovableTask.Point(newDestination,(IGameObject)null)), false);
        }

        public void SetDestinationTarget(IGameObject targetDestination, bool recalculatePath = false)
        {
            // Uses the default append=false, so following a target also replaces queued tasks.
            SubmitTask(
                new SimpleMovableTask(new SimpleMovableTask.Point(targetDestination,
                    SimpleMovableTask.Point.FollowType.FOLLOW)));
        }

        public void AppendPhisicForce(Vector3 force, float minimalTime)
        {
            NotImplementedMessage("AppendPhisicForce");
        }

        public void TeleportTo(Vector3 point, TeleportType teleportType, bool checkMovSpeed)
        {
            NotImplementedMessage("TeleportTo");
        }

        private void NotImplementedMessage(string name = "")
        {
            // Each unsupported member of the movable interface lands here; it logs the member and
            // concrete type, then returns without throwing.
            Debug.LogError("Function $" + name + " not supported at " + GetType().Name);
        }

        public Action OnTeleported { get; set; }

        public void SubmitTask(SimpleMovableTask task, bool append = false)
        {
            // Without append, the queue, the count and the running task are dropped, so the new
            // task starts on the next Update and Factor restarts from 0.
            if (!append)
            {
                ClearTasks();
            }

            // The task is bound to this aspect before it can be dequeued.
            task.AcceptedToAspect(this);
            tasks.Enqueue(task);
            tasksCount++;
        }

        #endregion

        #region RPC

        /// <summary>
        /// Runs on clients when the server sends it through CallRpcSubmitTask, so each client
        /// queues the same task.
        /// </summary>
        [ClientRpc]
        public void RpcSubmitTask(SimpleMovableTask nextTask, bool append)
        {
            SubmitTask(nextTask, append);
        }

        #endregion


        #region RPC_CODE

        private void UNetVersion()
        {
        }


        /// <summary>
        /// Reads the arguments in the order CallRpcSubmitTask writes them: the task, then the
        /// append flag.
        /// </summary>
        protected static void InvokeRpcRpcSubmitTask(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcSubmitTask called on server.");
                return;
            }

            ((SimpleMovableAspect) obj).RpcSubmitTask(GeneratedNetworkCode._ReadSimpleMovableTask_None(reader),
                reader.ReadBoolean());
        }

        public void CallRpcSubmitTask(SimpleMovableTask nextTask, bool append)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcSubmitTask called on client.");
                return;
            }

            // Message layout is two header shorts, the RPC hash registered in the static
            // constructor, the object's netId so clients can locate this aspect, then the
            // arguments; it is sent on channel 0.
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short) 0);
            networkWriter.Write((short) 2);
            networkWriter.WritePackedUInt32((uint) kRpcRpcSubmitTask);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            GeneratedNetworkCode._WriteSimpleMovableTask_None(networkWriter, nextTask);
            networkWriter.Write(append);
            SendRPCInternal(networkWriter, 0, "RpcSubmitTask");
        }

        /// <summary>
        /// Registers InvokeRpcRpcSubmitTask under kRpcRpcSubmitTask so incoming messages carrying
        /// that hash are dispatched to it; the hash must match what CallRpcSubmitTask writes.
        /// </summary>
        static SimpleMovableAspect()
        {
            kRpcRpcSubmitTask = 1562366503;
            RegisterRpcDelegate(typeof(SimpleMovableAspect), kRpcRpcSubmitTask,
                InvokeRpcRpcSubmitTask);
            NetworkCRC.RegisterBehaviour("SimpleMovableAspect", 0);
        }

        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            // This aspect adds no synced state of its own, so the result is exactly what the base
            // reports.
            return false | base.OnSerialize(writer, forceAll);
        }

        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            base.OnDeserialize(reader, initialState);
        }

        #endregion
    }
}
