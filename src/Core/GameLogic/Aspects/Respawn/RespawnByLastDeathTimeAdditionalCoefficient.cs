/*
 * Editor-creatable interval-based respawn coefficient that overrides nothing, so a passing
 * condition check still yields the base zero addition.
 */
using UnityEngine;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using System;

namespace Core.GameLogic.Aspects.Respawn
{
    [CreateAssetMenu(fileName = "RespawnByLastDeathTimeAdditionalCoefficient", menuName = "Configs/RespawnTimesConfigs/RespawnByLastDeathTimeAdditionalCoefficient")]
    [Serializable]
    public class RespawnByLastDeathTimeAdditionalCoefficient : RespawnAdditionalCoefficientWithIntervals
    {
    }
}
