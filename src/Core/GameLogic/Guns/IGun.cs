/*
 * Declares a gun and its coarse states. A gun exposes its model and config, ammo and reload
 * progress as amounts and percents, damage range, and modifiers for damage, firing speed and
 * target search range. Events report the start, end and break of reloading, and fire phase
 * changes. Update takes the holder's fire input and facing, and SetPhase and SynchPhase each take
 * a fire phase.
 */
using System;
using Core.ComplexValue;
using Core.GameLogic.Aspects.FireAspects;
using Core.Visual;
using UnityEngine;

namespace Core.GameLogic.Guns
{
    public enum GunState
    {
        /// <summary>
        /// Idle is 0, so a GunState left unset reads as Idle.
        /// </summary>
        Idle = 0,
        BeforeShot = 10,
        AfterShot = 11,
        Reloading = 20
    }
    
    public interface IGun
    {
        event Action OnBeginReloading;
        event Action OnEndReloading;
        event Action OnBreakReloading;
        event Action<IGun, FirePhase> OnFirePhaseChanged;

        Models.InGameGunModel GunModel { get; }
        GunConfig GunConfig { get; }

        float DamageModificator { get; set; }

        /// <summary>
        /// The ammo count is a float, while SetBulletsCount takes an int.
        /// </summary>
        float AmmoCount { get; }
        float AmmoPercent { get; }

        bool IsReloading { get; }
        float ReloadingPercent { get; }

        float DamageRange { get; }

        void SetPhase(FirePhase newPhase);
        /// <summary>
        /// The holder's input for this frame: whether it wants to fire, and where it faces.
        /// </summary>
        void Update(bool isFiring, Vector3 faceDirection);
        void SynchPhase(FirePhase newPhase);

        void SetBulletsCount(int bulletsCount);
        ComplexFloatValue FiringSpeedModificator { get; }
        ComplexFloatValue TargetSearchRange { get; }
    }
}
