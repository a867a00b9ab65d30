/*
 * Editor-creatable respawn coefficient that overrides nothing, so once its conditions pass it
 * still adds zero through the base class.
 */
using UnityEngine;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;

namespace Core.GameLogic.Aspects.Respawn
{
    [CreateAssetMenu(fileName = "RespawnByDeathTimeAdditionalCoefficient", menuName = "Configs/RespawnTimesConfigs/RespawnByDeathTimeAdditionalCoefficient")]
    [System.Serializable]
    public class RespawnByDeathTimeAdditionalCoefficient : UserRespawnAdditiveCoefficient
    {
    }
}
