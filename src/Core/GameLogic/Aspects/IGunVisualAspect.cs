/*
 * Gun visual aspect: a callback when the active gun changes, that gun's snatch animation type, and
 * a settable switch that turns off weapon visuals.
 */
using System;
using Core.GameLogic.GameObjects;
using Core.PlayerGuns;
using UnityEngine;

namespace Core.GameLogic.Aspects
{
    public interface IGunVisualAspect : IAspect, IReleasable
    {
        Action OnChangeActiveGun { get; set; }
        GunAnimationSnatchType ActiveGunSnatchType { get; }
        bool SwitchOffVisualWeapon { get; set; }
    }
}
