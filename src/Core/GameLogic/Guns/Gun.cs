using System;
using Core.ComplexValue;
using Core.GameLogic.Aspects.FireAspects;
using Core.GameLogic.GameObjects;
using Models;
using UnityEngine;

namespace Core.GameLogic.Guns
{
    /// <summary>
    /// A gun in a unit's hands. Its fire phases come from the server (SynchPhase) or are set here
    /// (SetPhase); a shot spends a bullet, a finished reload fills the clip.
    /// </summary>
    public class Gun : IGun
    {
        public event Action OnBeginReloading;
        public event Action OnEndReloading;
        public event Action OnBreakReloading;
        public event Action<IGun, FirePhase> OnFirePhaseChanged;

        private float reloadingStartTime;

        public Gun(IGameObject owner, InGameGunModel gunModel)
        {
            Owner = owner;
            GunModel = gunModel;
            DamageModificator = gunModel.DamageModificator;
            AmmoCount = GunConfig.ClipSize;

            FiringSpeedModificator.InitializeValue(new ComplexFloatData { BaseValue = 1f }, owner.UserId);
            var searchRange = GunConfig.TargetingConfig != null
                ? GunConfig.TargetingConfig.SearchRange
                : new ComplexFloatData { BaseValue = DamageRange };
            searchRange.InitializeValue(TargetSearchRange, owner.UserId);
        }

        public IGameObject Owner { get; }

        public InGameGunModel GunModel { get; }

        public GunConfig GunConfig => GunModel.GunConfig;

        public float DamageModificator { get; set; }

        public float AmmoCount { get; private set; }

        public float AmmoPercent => GunConfig.ClipSize > 0 ? AmmoCount / GunConfig.ClipSize : 1f;

        public bool IsReloading { get; private set; }

        /// <summary>
        /// Share of the reload time passed; 1 when not reloading.
        /// </summary>
        public float ReloadingPercent
        {
            get
            {
                if (!IsReloading)
                    return 1f;

                return GunConfig.ReloadTime > 0f ? Mathf.Clamp01((Time.time - reloadingStartTime) / GunConfig.ReloadTime) : 1f;
            }
        }

        public float DamageRange => GunConfig.DamageModuleConfig != null ? GunConfig.DamageModuleConfig.DamageRange.BaseValue : 0f;

        public FirePhase CurrentPhase { get; private set; } = FirePhase.StopFire;

        public ComplexFloatValue FiringSpeedModificator { get; } = new ComplexFloatValue(1f, false);

        public ComplexFloatValue TargetSearchRange { get; } = new ComplexFloatValue(0f, false);

        public void SetPhase(FirePhase newPhase)
        {
            CurrentPhase = newPhase;

            switch (newPhase)
            {
                case FirePhase.Shoot:
                    AmmoCount = Mathf.Max(0f, AmmoCount - 1f);
                    break;
                case FirePhase.StartReloading:
                    IsReloading = true;
                    reloadingStartTime = Time.time;
                    OnBeginReloading?.Invoke();
                    break;
                case FirePhase.FinishReloading:
                    IsReloading = false;
                    AmmoCount = GunConfig.ClipSize;
                    OnEndReloading?.Invoke();
                    break;
                case FirePhase.BreakReloading:
                    IsReloading = false;
                    OnBreakReloading?.Invoke();
                    break;
            }

            OnFirePhaseChanged?.Invoke(this, newPhase);
        }

        /// <summary>
        /// A phase received from the server applies the same way as one set here.
        /// </summary>
        public void SynchPhase(FirePhase newPhase)
        {
            SetPhase(newPhase);
        }

        /// <summary>
        /// Whether the holder wants to fire, as of its last Update.
        /// </summary>
        public bool IsFiring { get; private set; }

        /// <summary>
        /// Where the holder faced at its last Update.
        /// </summary>
        public Vector3 FaceDirection { get; private set; }

        /// <summary>
        /// Keeps the holder's input; the fire phases themselves come from the server (SynchPhase).
        /// </summary>
        public void Update(bool isFiring, Vector3 faceDirection)
        {
            IsFiring = isFiring;
            FaceDirection = faceDirection;
        }

        public void SetBulletsCount(int bulletsCount)
        {
            AmmoCount = Mathf.Clamp(bulletsCount, 0, GunConfig.ClipSize);
        }
    }
}
