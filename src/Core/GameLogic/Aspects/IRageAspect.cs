/*
 * Networked rage aspect: a settable current rage with a change callback, plus a complex-value
 * maximum and a per-iteration change amount.
 */
using System;
using Core.ComplexValue;
using Core.GameLogic.GameObjects;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.GameLogic.Aspects
{
    public interface IRageAspect : INetworkAspect
    {
        Action<float> OnRageChanged { get; set; }
        ComplexFloatValue MaxRage { get; }
        ComplexFloatValue ChangingRagePerIteration { get; }
        float CurrentRage { get; set; }
    }
}
