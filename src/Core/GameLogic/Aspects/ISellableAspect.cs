/*
 * Networked aspect that reports whether its object is sold and raises OnSold.
 */
using System;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using UnityEngine.Networking;

namespace Core.GameLogic.Aspects
{
    public interface ISellableAspect : INetworkAspect
    {
        Action OnSold { get; set; }
        bool IsSold { get; }
    }
}
