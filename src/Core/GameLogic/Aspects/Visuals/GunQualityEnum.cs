/*
 * Gun quality tiers valued 0, 10 and 20, serializable for configs.
 */
using System;
using UnityEngine;

namespace Core.GameLogic.Aspects.Visuals
{
    [Serializable]
    public enum GunQualityEnum
    {
        Rusted = 0,
        Metal = 10,
        Golden = 20,
    }
}
