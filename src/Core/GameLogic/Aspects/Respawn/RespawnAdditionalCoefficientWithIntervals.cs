/*
 * Respawn coefficient base that adds an editor-set list of intervals for subclasses; nothing here
 * reads it.
 */
using UnityEngine;
using Core.GameLogic.Aspects.Configs;

namespace Core.GameLogic.Aspects.Respawn
{
    public class RespawnAdditionalCoefficientWithIntervals : UserRespawnAdditiveCoefficient
    {
        [SerializeField]
        protected RespawnInterval[] intervals;
    }
}
