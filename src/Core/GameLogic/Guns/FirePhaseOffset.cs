/*
 * Serializable pair of a fire phase and a float offset for that phase.
 */
using System;
using Core.GameLogic.Aspects.FireAspects;
using UnityEngine;

namespace Core.GameLogic.Guns
{
    [Serializable]
    public struct FirePhaseOffset
    {
        [SerializeField] public FirePhase FirePhase;
        [SerializeField] public float Offset;
    }
}
