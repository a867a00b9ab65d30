/*
 * Tutorial action that, when started, applies enable or disable switches for player movement,
 * firing, HUD bars and weapon handling. Each feature has a pair of flags: the enable flag wins
 * when both are set, and with neither set the feature is left as it was. StartAction handles
 * movement, firing, auto-firing and the rage and health bars, then hands the reloading and
 * weapon-switch pairs to ConfigureWeaponSettings.
 */
using ClientSideTutorials.Scripts.Tutorial.Actions;
using UnityEngine;
using System.Collections.Generic;

public class TutoriAction_PlayerControlls : TutorialAction
{
    /// <summary>
    /// Set at most one flag of each enable/disable pair; when both are set, only the enable side
    /// takes effect.
    /// </summary>
    public bool enableMovment;
    public bool disableMovment;
    public bool enableFiring;
    public bool disableFiring;
    public bool enableAutoFiring;
    public bool disableAutoFiring;
    public bool enableRageBar;
    public bool disableRageBar;
    public bool unlimitRage;
    public bool enableHealthBar;
    public bool disableHealthBar;
    public bool enableAutoReloadingWeapon;
    public bool disableAutoReloadingWeapon;
    public bool enableReloadingWeapon;
    public bool disableReloadingWeapon;
    public bool enableWeaponSwitch;
    public bool disableWeaponSwitch;

    public List<string> abilitiesToSet = new List<string>();
    public List<string> weaponsToSet = new List<string>();

    public bool forceRespawn;
    public bool restoreHealth;

    public bool setRage;
    public float rageCount;

    public bool setAbilities;


    public bool teleportTo;
    public Transform teleportPos;


    public bool setImmortal;
    public bool immortal;

    public override void StartAction()
    {
        // Pairs are checked independently, so one action can, for example, enable movement and
        // disable firing at once.
        if (enableMovment)
        {
            EnableMovement(true);
        } else if (disableMovment)
        {
            EnableMovement(false);
        }
        if (enableFiring)
        {
            EnableFiring(true);
        } else if (disableFiring)
        {
            EnableFiring(false);
        }
        if (enableAutoFiring)
        {
            EnableAutoFiring(true);
        } else if (disableAutoFiring)
        {
            EnableAutoFiring(false);
        }
        if (enableRageBar)
        {
            EnableRageBar(true);
        } else if (disableRageBar)
        {
            EnableRageBar(false);
        }
        if (enableHealthBar)
        {
            EnableHealthBar(true);
        } else if (disableHealthBar)
        {
            EnableHealthBar(false);
        }
        // Weapon settings are applied after the HUD switches, in a fixed order: auto-reloading,
        // manual reloading, then weapon switching.
        ConfigureWeaponSettings();
    }

    /// <summary>
    /// Follows the same rule as StartAction: for each pair, enable takes precedence over disable.
    /// </summary>
    void ConfigureWeaponSettings()
    {


        if (enableAutoReloadingWeapon)
        {
            EnableAutoReloading(true);
        } else if (disableAutoReloadingWeapon)
        {
            EnableAutoReloading(false);
        }

        if (enableReloadingWeapon)
        {
            EnableReloading(true);
        } else if (disableReloadingWeapon)
        {
            EnableReloading(false);
        }


        if (enableWeaponSwitch)
        {
            EnableWeaponSwitch(true);
        } else if (disableWeaponSwitch)
        {
            EnableWeaponSwitch(false);
        }
    }

    void SetAbility()
    {

    }

    void EnableMovement(bool enable)
    {

    }

    void EnableFiring(bool enable)
    {

    }

    void EnableAutoFiring(bool enable)
    {

    }

    void EnableRageBar(bool enable)
    {
        Debug.LogError("Need implementation!");
    }

    void EnableHealthBar(bool enable)
    {
        Debug.LogError("Need implementation!");
    }

    void EnableAutoReloading(bool enable)
    {

    }

    void EnableReloading(bool enable)
    {

    }

    void EnableWeaponSwitch(bool enable)
    {

    }
}
