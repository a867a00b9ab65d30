/*
 * Runs the tutorial owner's guns. It builds the guns from the equipment aspect, tracks firing from
 * the attack joystick, picks a target from time to time, works out the firing direction and
 * updates the active gun each frame with the current facing. Pressing the stick starts firing at
 * once; releasing it starts a 0.3 s timer, and firing stops only when that runs out. While firing,
 * a target search runs at most once per second, and the first search comes on the next frame
 * because the IsFiring setter resets the delay. Update does nothing past the stop timer until
 * AllAspectsStarted has found the face direction aspect.
 */
using System;
using System.Collections.Generic;
using Core.ComplexValue;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.FireAspects;
using Core.GameLogic.GameObjects;
using Core.GameLogic.Guns;
using Core.TargetingSystem;
using Core.UI.SlotsElements;
using UnityEngine;
using UnityEngine.Serialization;
using UnityHelpers;
using UnityHelpers.Collections;
using ClientSideTutorials.Scripts.Tutorial.Elements;

namespace ClientSideTutorials.Aspects
{
    public class TutorialFireControlAspect : BaseAspect, IFireControlAspect
    {
        private List<IGun> guns = new List<IGun>();
        public System.Collections.Generic.List<Core.GameLogic.Guns.IGun> Guns => guns;

        public IGun ActiveGun { get; private set; }

        public bool IsFiring
        {
            get => isFiring;
            // Setting true makes the search delay negative so the next Update searches at once;
            // setting false drops the current target.
            set
            {
                isFiring = value;

                if (isFiring)
                {
                    searchingTargetDelay = -1f;
                }
                else
                {
                    ActiveTarget = null;
                }
            }
        }

        public Action<IGun> OnChangeActiveGun { get; set; }

        public Action<FirePhase> OnFirePhaseChanged { get; set; }
        public Action<bool> OnFireStateChanged { get; set; }
        public Action<INetworkGameObject> OnChangeActiveTarget { get; set; }

        public QueuedHashSet<INetworkGameObject> Targets { get; }

        public ComplexBoolValue IsAbleFiringModificator { get; set; }
        public ComplexBoolValue IsAbleSearchTargetModificator { get; set; }
        public ComplexBoolValue IsAbleRotationAndFiringModificator { get; }
        public ComplexFloatValue DamageModificator { get; }
        public ComplexBoolValue ReloadingInBackpack { get; }

        public Vector3 FiringDirection { get; private set; }

        private bool isFiring;

        private Vector3 joystickDirection { get; set; }

        private TutorialFireControlAspectConfig Config => GetConfig<TutorialFireControlAspectConfig>();

        public INetworkGameObject CurrentActiveTarget { get; private set; }
        
        /// <summary>
        /// When true, Update still runs the stop-fire countdown but skips target search, direction
        /// and the gun update.
        /// </summary>
        public bool ForbidUpdateGun;

        public void SetCurrentActiveTarget(INetworkGameObject target)
        {
            CurrentActiveTarget = target;
        }

        /// <summary>
        /// Moves every gun to the FinishReloading phase.
        /// </summary>
        public void ReloadAllGuns()
        {
            foreach (var gun in guns)
            {
                gun.SynchPhase(FirePhase.FinishReloading);
            }
        }

        private void Update()
        {
            // Counts down the grace period after stick release; about 18 frames at 60 fps for 0.3
            // s, then firing ends and listeners get false.
            if (stopFire)
            {
                stopFireTime -= Time.deltaTime;

                if (stopFireTime <= 0)
                {
                    stopFire = false;
                    IsFiring = false;
                    OnFireStateChanged?.Invoke(false);
                }
            }

            // This return comes after the countdown, so a pending release still ends firing even
            // while updates are blocked.
            if (faceDirectionAspect == null || ForbidUpdateGun)
            {
                return;
            }

            searchingTargetDelay -= Time.deltaTime;

            if (IsFiring)
            {
                if (searchingTargetDelay < 0)
                {
                    FindTarget();
                    searchingTargetDelay = 1f;
                }
            }
            else
            {
                // ActiveTarget is cleared by the IsFiring setter; this clears the separately set
                // CurrentActiveTarget too.
                CurrentActiveTarget = null;
            }

            // A destroyed target is treated as none, so aiming falls back to the joystick
            // direction.
            if (ActiveTarget != null && !ActiveTarget.IsDestroyed)
            {
                FiringDirection = MathHelper.CalculateTargetFireDirection(Owner, ActiveTarget, true);
            }
            else
            {
                FiringDirection = joystickDirection;
            }

            // ActiveGun is null when no guns were built, and then nothing updates.
            ActiveGun?.Update(IsFiring, faceDirectionAspect.FaceDirection);
        }

        private void FindTarget()
        {
            // Searches along the joystick direction, or along the facing when the stick is
            // centred, out to the base search range of the gun's targeting config. If nothing is
            // found, the previous ActiveTarget is kept.
            var activeTarget = ActiveGun?.GunConfig?.TargetingConfig.FindTargetForTutorial(Owner, joystickDirection != Vector3.zero ? joystickDirection : faceDirectionAspect.FaceDirection, ActiveGun.GunConfig.TargetingConfig.SearchRange.BaseValue);

            if (activeTarget != null)
            {
                ActiveTarget = activeTarget.Target;
            }
        }

        #region OverridenMethods

        /// <summary>
        /// Only a config marked as the user's subscribes to the attack joystick; other owners get
        /// no stick input here.
        /// </summary>
        public override void AllAspectsStarted()
        {
            if (Config.IsBelongsToUser)
            {
                TutorialControlHandler.Instance.FiringJoystick.Subscribe(JoysticksType.AttackJoystick, OnJoystickDownMethod, OnJoystickUpMethod, OnJoystickMoveMethod, false);
            }

            faceDirectionAspect = Owner.GetActiveAspect<IFaceDirectionAspect>();

            IsAbleFiringModificator = new ComplexBoolValue(true, false);
            IsAbleSearchTargetModificator = new ComplexBoolValue(true, false);

            InitializeGuns();
        }

        private void SubscribeOnGunEvents(IGun gun)
        {
            gun.OnFirePhaseChanged += SetFirePhase;
        }

        private void SetFirePhase(IGun gun, FirePhase phase)
        {
            OnFirePhaseChanged?.Invoke(phase);
        }

        /// <summary>
        /// Rebuilds the list from scratch: one gun per equipment model, each wired to forward its
        /// phase changes, then the first gun becomes active. If there is no equipment aspect or it
        /// returns no array, the list stays empty and ActiveGun stays unset.
        /// </summary>
        private void InitializeGuns()
        {
            guns.Clear();

            Models.InGameGunModel[] defaultGuns = Owner.GetActiveAspect<IEquipmentAspect>()?.GetGuns();

            if (defaultGuns == null)
            {
                Debug.LogError("Users guns are empty! or missed IEquipmentAspect. object: " + name);
                return;
            }

            foreach (Models.InGameGunModel gun in defaultGuns)
            {
                Core.GameLogic.Guns.IGun newGun = gun.GunConfig.Create(Owner, gun);
                SubscribeOnGunEvents(newGun);
                guns.Add(newGun);
            }

            if (guns.Count > 0)
            {
                SetActiveGun(0);
            }
        }

        public void SetActiveGun(byte gunIndex)
        {
            // Rejects any index at or past the count; with 2 guns, index 2 logs an error and
            // changes nothing.
            if (guns.Count <= gunIndex)
            {
                UnityEngine.Debug.LogError(string.Format("Trying to set gun with incorrect id {0}", gunIndex));
                return;
            }

            activeGunIndex = gunIndex;
            ActiveGun = guns[gunIndex];
            // Each switch resets the new gun's damage multiplier to 1.
            ActiveGun.DamageModificator = 1;

            OnChangeActiveGun?.Invoke(ActiveGun);
        }

        /// <summary>
        /// Returns the index of the first gun whose config compares equal. When nothing matches it
        /// also returns 0, which looks the same as a match at index 0.
        /// </summary>
        public byte GetGunIndex(GunConfig gunConfig)
        {
            int index = 0;
            foreach (var gun in guns)
            {
                if (gun.GunConfig == gunConfig)
                {
                    return (byte)index;
                }
                index++;
            }

            return 0;
        }

        public int GetGunsCount()
        {
            return guns.Count;
        }

        public IGun GetGunWithIndex(int index)
        {
            // Returns null for an index at or past the count.
            if (index < guns.Count)
                return guns[index];
            return null;
        }

        private void OnJoystickMoveMethod(Vector3 vector3)
        {
            // A centred stick is replaced by the current facing, so the aim never becomes zero.
            // Without a face direction aspect, the previous direction is kept.
            if (vector3.Equals(Vector3.zero))
            {
                var faceDirection = Owner?.GetActiveAspect<IFaceDirectionAspect>();
                if (faceDirection != null)
                {
                    joystickDirection = faceDirection.FaceDirection;
                }
            }
            else
            {
                joystickDirection = vector3;
            }
        }

        private void OnJoystickDownMethod()
        {
            // Cancels any pending stop from an earlier release.
            stopFire = false;
            IsFiring = true;
            OnFireStateChanged?.Invoke(true);
        }

        private void OnJoystickUpMethod()
        {
            // Firing goes on for 0.3 s after release; Update ends it.
            stopFire = true;
            stopFireTime = 0.3f;
        }

        public override void Release()
        {

        }

        #endregion

        private float activeGunIndex;

        /// <summary>
        /// Set by FindTarget and cleared when firing stops.
        /// </summary>
        public IGameObject ActiveTarget;

        private bool stopFire;

        private float stopFireTime;

        /// <summary>
        /// Seconds left until the next target search while firing.
        /// </summary>
        private float searchingTargetDelay;

        private IFaceDirectionAspect faceDirectionAspect;
    }
}
