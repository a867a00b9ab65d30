/*
 * Editor-creatable interval-based respawn coefficient with no override; when its conditions hold,
 * its addition is the base default of zero.
 */
using UnityEngine;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using System;

namespace Core.GameLogic.Aspects.Respawn
{
    [CreateAssetMenu(fileName = "RespawnByGameTimeAdditionalCoefficient", menuName = "Configs/RespawnTimesConfigs/RespawnByGameTimeAdditionalCoefficient")]
    [Serializable]
    public class RespawnByGameTimeAdditionalCoefficient : RespawnAdditionalCoefficientWithIntervals
    {
    }
}
