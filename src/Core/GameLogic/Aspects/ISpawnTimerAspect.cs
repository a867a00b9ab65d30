/*
 * Networked spawn timer aspect: an in-progress flag with its change callback, and the current
 * time.
 */
using System;
using UnityEngine.Networking;

namespace Core.GameLogic.Aspects
{
    public interface ISpawnTimerAspect : INetworkAspect
    {
        bool IsInProgress { get; }
        Action<bool> OnChangeInProgress { get; set; }
        float CurrentTime { get; }
    }
}
