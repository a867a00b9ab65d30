/*
 * Serializable pair of a buyable object config and its maximum allowed count.
 */
using System;
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.GameLogic.GameModes
{
    [Serializable]
    public struct LimitiveObjectsMaxCountInfo
    {
        public GameObjectConfig BuyableObjectConfig;
        public int MaxBuyableObjectCount;
    }
}
