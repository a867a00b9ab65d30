/*
 * Declares the aspect that runs a holder's guns and targets. It keeps a list of guns addressed by
 * byte or int index, an active gun set through SetActiveGun, and a queued hash set of network
 * targets with a current active target. Callbacks report changes of gun, target, fire phase and
 * firing state, and complex bool values gate firing and rotation.
 */
using System;
using System.Collections.Generic;
using Core.ComplexValue;
using Core.GameLogic.Guns;
using Core.GameLogic.GameObjects;
using UnityHelpers.Collections;

namespace Core.GameLogic.Aspects.FireAspects
{
    public interface IFireControlAspect : IAspect, IReleasable
    {
        Action<IGun> OnChangeActiveGun { get; set; }
        Action<FirePhase> OnFirePhaseChanged { get; set; }
        Action<bool> OnFireStateChanged { get; set; }

        IGun ActiveGun { get; }
        bool IsFiring { get; }

        Action<INetworkGameObject> OnChangeActiveTarget { get; set; }
        QueuedHashSet<INetworkGameObject> Targets { get; }
        void SetActiveGun(byte gunIndex);
        
        ComplexBoolValue IsAbleFiringModificator { get; }
        ComplexBoolValue IsAbleRotationAndFiringModificator { get; }
        byte GetGunIndex(GunConfig gunConfig);
        int GetGunsCount();
        IGun GetGunWithIndex(int index);
        List<IGun> Guns { get; }
        INetworkGameObject CurrentActiveTarget { get; }
        void SetCurrentActiveTarget(INetworkGameObject target);
    }
}
