/*
 * Tracks the guns of a unit or tower, which gun is active, whether it is firing, and which objects
 * it targets, and drives the active gun every frame. Guns are built from the equipment aspect once
 * all aspects have started. SetActiveGun picks a gun by its position in the list. Clients mirror
 * the server's state through the ClientRpc methods and through the initial-state deserialization.
 * Each Update tells the active gun whether it may shoot now, based on IsFiring, two replicated
 * boolean modificators and the angle to the active target. Fire-phase events are forwarded only
 * from the active gun.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Core.ComplexValue;
using Core.Configs.FireConfigs;
using Core.GameLogic.Aspects.ControlAspects;
using Core.GameLogic.GameObjects;
using Core.GameLogic.Guns;
using JetBrains.Annotations;
using Models;
using UnityEngine;
using UnityEngine.Networking;
using UnityHelpers.Collections;

namespace Core.GameLogic.Aspects.FireAspects
{
    [NetworkAspectProcessor(GameObjectType.Unit, GameObjectType.Tower)]
    public partial class FireControlAspect : BaseNetworkAspect, IFireControlAspect
    {
        private const float TARGET_SMOTH_ANGLE = 10f;
        private const string CONTEXT_LAST_ACTIVE_GUN = "FireControlLastActiveGun";

        private BoolModificator reloadingModificator;

        private readonly List<IGun> guns = new List<IGun>();
        /// <summary>
        /// Assigned together with ActiveGun in SetActiveGun, so it is the position of activeGun in
        /// guns.
        /// </summary>
        private byte activeGunIndex;
        private IGun activeGun;

        private bool isFiring;
        private INetworkGameObject activeTarget;
        uint lastTargetNetworkId;

        private FireControlAspectConfig Config => GetConfig<FireControlAspectConfig>();
        /// <summary>
        /// Both modificators are registered as serializable variables and initialized from config
        /// in StartAspect; when either becomes false, firing stops.
        /// </summary>
        public ComplexBoolValue IsAbleRotationAndFiringModificator { get; } = new ComplexBoolValue(true, true);
        public ComplexBoolValue IsAbleFiringModificator { get; } = new ComplexBoolValue(true, true);

        private Vector3 FaceDirection
        {
            get
            {
                var faceDirAspect = Owner.GetActiveAspect<IFaceDirectionAspect>();
                // Falls back from the face-direction aspect to the movement direction, then to the
                // transform's forward. For example, a tower with neither aspect aims along
                // transform.forward.
                return faceDirAspect?.FaceDirection ?? Owner.GetActiveAspect<IMovableAspect>()?.MovementDirection ?? gameObject.transform.forward;
            }
        }

        public System.Action<bool> OnFireStateChanged { get; set; }

        public IGun ActiveGun
        {
            get => activeGun;
            private set
            {
                // Before the swap, the outgoing gun gets one Update with false, so a gun that is
                // switched away from is not left firing.
                if (activeGun == value)
                    return;
                ActiveGun?.Update(false, FaceDirection);
                activeGun = value;
            }
        }

        public System.Action<IGun> OnChangeActiveGun { get; set; }

        public System.Action<FirePhase> OnFirePhaseChanged { get; set; }

        public bool IsFiring
        {
            get => isFiring;

            private set
            {
                isFiring = value;
                // Raises OnFireStateChanged on every assignment, even when the value does not
                // change.
                OnFireStateChanged?.Invoke(value);
            }
        }

        public UnityHelpers.Collections.QueuedHashSet<INetworkGameObject> Targets { get; set; } =
            new UnityHelpers.Collections.QueuedHashSet<INetworkGameObject>();


        public System.Action<INetworkGameObject> OnChangeActiveTarget { get; set; }

        public INetworkGameObject CurrentActiveTarget
        {
            get => activeTarget;
            set
            {
                // The static Equals treats two nulls as equal, so clearing an already empty target
                // raises no event.
                if (Equals(activeTarget, value))
                {
                    return;
                }

                // Unsubscribes from the old target, so its later destruction cannot null out the
                // new target.
                if (activeTarget != null)
                {
                    activeTarget.OnDestroyGameObject -= OnActiveTargetDestroy;
                }

                activeTarget = value;

                if (activeTarget != null)
                {
                    activeTarget.OnDestroyGameObject += OnActiveTargetDestroy;
                }

                OnChangeActiveTarget?.Invoke(activeTarget);
            }
        }

        public void SetCurrentActiveTarget(INetworkGameObject target)
        {
            CurrentActiveTarget = target;
        }

        private void OnActiveTargetDestroy(IGameObject target)
        {
            target.OnDestroyGameObject -= OnActiveTargetDestroy;
            // Clears the field directly rather than through the setter, so OnChangeActiveTarget is
            // not raised here.
            activeTarget = null;
        }

        private void OnFiringImputChange(bool value)
        {
            var inputIsActive = IsAbleFiringModificator.CurrentValue;
        }

        private void StartFiring()
        {
            IsFiring = true;
        }

        private void StopFiring()
        {
            IsFiring = false;
        }


        #region Guns

        public List<IGun> Guns => guns;

        /// <summary>
        /// Linear search comparing each gun's config with ==. A miss logs an error and returns 0,
        /// which is the same result as a match on the first gun.
        /// </summary>
        public byte GetGunIndex(GunConfig gunConfig)
        {
            for (var i = 0; i < guns.Count; i++)
            {
                var gun = guns[i];
                if (gun.GunConfig == gunConfig)
                {
                    return (byte) i;
                }
            }

            Debug.LogError("Can't find gun index! return 0!");
            return 0;
        }

        public int GetGunsCount()
        {
            return guns.Count;
        }

        public IGun GetGunWithIndex(int index)
        {
            // An index past the end returns null instead of throwing.
            if (index < guns.Count)
                return guns[index];
            return null;
        }

        #endregion

        #region Aspect Methods

        public override void StartAspect()
        {
            IsAbleFiringModificator.InitializeValue(Config.IsAbleFiringModificator, Owner.UserId);
            IsAbleRotationAndFiringModificator.InitializeValue(
                Config.IsAbleRotationAndFiringModificator,
                Owner.UserId
            );
            // Drops any targets and their destroy subscriptions left from earlier use of this
            // aspect.
            ClearTargets();
        }


        public override void AllAspectsStarted()
        {
            // Runs after every aspect's StartAspect, so InitializeGuns can query the equipment
            // aspect. Gun 0 becomes active if any gun exists.
            InitializeGuns();
            var controlAspect = Owner.GetActiveAspect<IControlAspect>();
            if (controlAspect != null)
            {
                controlAspect.OnChangeFireInput += OnFiringImputChange;
                // Feeds the current fire-input state immediately, instead of waiting for the first
                // change event.
                OnFiringImputChange(controlAspect.HasFireInput);
            }
        }

        public override void Release()
        {
            // Resetting to gun 0 goes through the ActiveGun setter, so the gun that was active
            // receives a final non-firing Update before the list is cleared.
            if (guns.Count > 0)
                SetActiveGun(0);
            guns.Clear();
            IsAbleFiringModificator.Release();
            IsAbleRotationAndFiringModificator.Release();
            var controlAspect = Owner.GetActiveAspect<IControlAspect>();
            if (controlAspect != null)
            {
                controlAspect.OnChangeFireInput -= OnFiringImputChange;
            }
        }

        /// <summary>
        /// The change handlers are attached here, so replicated changes to either modificator reach
        /// this aspect.
        /// </summary>
        public override void InitializeSerializableVariables()
        {
            AddNewVariable(IsAbleRotationAndFiringModificator);
            AddNewVariable(IsAbleFiringModificator);

            IsAbleFiringModificator.OnChangeValue += OnChangeIsAbleFiring;
            IsAbleRotationAndFiringModificator.OnChangeValue += OnChangeIsAbleRotationAndFiring;
        }

        private void OnChangeIsAbleFiring(bool value)
        {
            // Turning the flag off stops firing, but turning it on does not restart firing; it
            // only re-reads the control aspect's fire input.
            if (!value)
                StopFiring();
            if (Owner?.GetActiveAspect<IControlAspect>() != null)
                OnFiringImputChange(Owner.GetActiveAspect<IControlAspect>().HasFireInput);
        }

        private void OnChangeIsAbleRotationAndFiring(bool value)
        {
            if (!value)
                StopFiring();
            if (Owner?.GetActiveAspect<IControlAspect>() != null)
                OnFiringImputChange(Owner.GetActiveAspect<IControlAspect>().HasFireInput);
        }

        protected override void OnDeserializeAspect(NetworkReader reader, bool isInitialState)
        {
            if (isInitialState)
            {
                // Guns are rebuilt without auto-selecting gun 0, because the stream carries the
                // active index. The read order is: byte gun index, bool firing, then the target
                // list. The writer must produce the same order.
                InitializeGuns(false);
                // The byte is read even when there are no guns, which keeps the reader aligned for
                // the fields that follow.
                var gunIndex = reader.ReadByte();
                if (guns.Count > 0)
                    SetActiveGun(gunIndex);
                var isFiring = reader.ReadBoolean();
                IsFiring = isFiring;
                if (!IsFiring)
                {
                    StopFiring();
                }
                else
                {
                    StartFiring();
                }

                ReadTargets(reader);
            }
        }

        private void ReadTargets(NetworkReader reader)
        {
            ClearTargets();
            // Format: an Int32 count followed by that many UInt32 network ids.
            var count = reader.ReadInt32();
            for (var i = 0; i < count; i++)
            {
                var networkId = reader.ReadUInt32();
                var targetObject = SharedSingletons.Game.ModeData.ObjectsContainer.GetObject(networkId);
                // Ids with no matching object in the container are skipped, so Targets can end up
                // shorter than count.
                if (targetObject != null)
                {
                    // Each target restored here is subscribed, so its destruction removes it from
                    // Targets.
                    targetObject.OnDestroyGameObject += OnTargetDestroy;
                    Targets.Add(targetObject);
                }
            }
        }

        #endregion

        #region Updatable

        [UsedImplicitly]
        private void Update()
        {
            // While rotation and firing are disabled, the active gun is still updated each frame,
            // but always with false.
            if (!IsAbleRotationAndFiringModificator.CurrentValue)
            {
                ActiveGun?.Update(false, FaceDirection);
                return;
            }

            if (ActiveGun != null)
            {
                ActiveGun?.Update(IsAbleFireToTarget(), FaceDirection);
            }
        }

        #endregion

        #region Private

        private bool IsAbleFireToTarget()
        {
            if (!isFiring)
            {
                return false;
            }

            if (!IsAbleFiringModificator.CurrentValue)
            {
                return false;
            }

            // With an active target, firing requires the face direction to lie within the gun's
            // FireAngle. For example, with FireAngle 45 a target 30° off-axis allows firing and
            // one 60° off does not. Without a target, the isFiring and modificator checks alone
            // decide.
            if (activeTarget != null)
            {
                var targetFireDirection = CurrentActiveTarget != null
                    ? MathHelper.CalculateTargetFireDirection(Owner, CurrentActiveTarget)
                    : Vector3.zero;
                return Vector3.Angle(FaceDirection, targetFireDirection) < ActiveGun.GunConfig.FireAngle;
            }

            return true;
        }

        [ClientRpc]
        private void RpcSyncSelectedWeapon(byte gunIndex)
        {
            SetActiveGun(gunIndex);
        }

        public void SetActiveGun(byte gunIndex)
        {
            // Guards against an index the local list does not have. For example, with 2 guns,
            // index 2 logs an error and leaves the active gun unchanged.
            if (guns.Count <= gunIndex)
            {
                Debug.LogError(
                    $"Trying to set gun with incorrect id {gunIndex} GameObjectConfig: {Owner?.GameObjectConfig?.name}");
                return;
            }

            // OnChangeActiveGun is invoked even when the same gun is selected again.
            activeGunIndex = gunIndex;
            ActiveGun = guns[gunIndex];
            OnChangeActiveGun?.Invoke(ActiveGun);
        }

        private void InitializeGuns(bool setActiveGun = true)
        {
            // Clearing first makes a repeated call rebuild the list rather than append to it.
            guns.Clear();
            var gunModels = Owner.GetActiveAspect<IEquipmentAspect>()?.GetGuns();
            if (gunModels == null)
            {
                Debug.LogError("Users guns are empty! or missed IEquipmentAspect. object: " + name);
                return;
            }

            foreach (var gunModel in gunModels)
            {
                // Each gun is created by its own config from the gun model, and every gun is
                // subscribed to fire-phase events, including inactive ones.
                var gun = gunModel.GunConfig.Create(Owner, gunModel);
                gun.OnFirePhaseChanged += OnNewFirePhase;
                guns.Add(gun);
            }

            if (setActiveGun && guns.Count > 0)
                SetActiveGun(0);
        }

        /// <summary>
        /// Every gun reports its phase changes, but only those from the active gun reach
        /// OnFirePhaseChanged.
        /// </summary>
        private void OnNewFirePhase(IGun gun, FirePhase phase)
        {
            //fire phase can be changed if gun isn't active;
            if (gun == ActiveGun)
                OnFirePhaseChanged?.Invoke(phase);
        }

        private void ClearTargets()
        {
            // Removes destroy subscriptions before clearing, so destroyed former targets no longer
            // call back.
            foreach (var target in Targets)
                target.OnDestroyGameObject -= OnTargetDestroy;
            Targets.Clear();
        }

        private void OnTargetDestroy(IGameObject target)
        {
            target.OnDestroyGameObject -= OnTargetDestroy;
            // Removes the destroyed object from Targets and drops its subscription.
            Targets.Remove(target.Cast<INetworkGameObject>());
        }

        #endregion

        #region RPC

        [ClientRpc]
        private void RpcSychFirePhase(byte gunIndex, FirePhase phase)
        {
            // An out-of-range gun index is ignored without logging.
            if (gunIndex >= guns.Count)
            {
                return;
            }

            // The phase is applied to the indexed gun even if it is not the active one.
            guns[gunIndex].SynchPhase(phase);
        }


        [ClientRpc]
        private void RpcSynchAmmoCount(byte gunIndex, short bulletsCount)
        {
            if (gunIndex >= guns.Count)
            {
                Debug.LogError($"Cant find gun with index {gunIndex} while begin reloading!!!");
                return;
            }

            // Sets the ammo count of the gun at gunIndex, whether or not it is active.
            guns[gunIndex].SetBulletsCount(bulletsCount);
        }

        [ClientRpc]
        private void RpcSyncTargetNetworkId(uint networkId)
        {
            // A network id of 0 means no target. Any other id is looked up and may yield null if
            // the object is unknown locally.
            if (networkId == 0)
            {
                CurrentActiveTarget = null;
                return;
            }

            CurrentActiveTarget = SharedSingletons.Game.ModeData.ObjectsContainer.GetObject(networkId);
        }

        [ClientRpc]
        private void RpcSyncTargets(uint[] networkIds)
        {
            // Rebuilds the whole set from the ids. Unlike ReadTargets, the entries added here get
            // no destroy subscription.
            Targets.Clear();
            if (networkIds != null)
            {
                foreach (var networkId in networkIds)
                {
                    var target = SharedSingletons.Game.ModeData.ObjectsContainer.GetObject(networkId);
                    if (target != null)
                    {
                        Targets.Add(target);
                    }
                }
            }
        }

        [ClientRpc]
        private void RpcSyncIsFiring(bool value)
        {
            // Goes through StartFiring and StopFiring, so OnFireStateChanged is raised on the
            // client too.
            if (value)
            {
                StartFiring();
            }
            else
            {
                StopFiring();
            }
        }

        #endregion
    }
}
