/*
 * Declares a water bottle network aspect with its own serializer. It has a state with a change
 * callback, capture progress against a maximum, a release callback, and a call that forces it
 * collectible.
 */
using System;
using Scripts.Core.GameLogic.Aspects;
using UnityHelpers.NetworkExtension;

namespace Core.GameLogic.Aspects
{
    public interface IWaterBottleAspect : INetworkAspect, ISerializer
    {
        WaterBottleState WaterBottleState { get; }
        Action<WaterBottleState> OnStateChanged { get; set; }
        float CurrentCaptureProgress { get; }
        float MaxCaptureProgress { get; }
        Action OnRelease { get; set; }
        void SetForceCollectible();
    }
}
