/*
 * Declares byte movement modes valued 0 to 3, and a serializable pair of a 3D movement curve and a
 * Unity animation curve.
 */
using System;
using UnityEngine;

namespace Core.GameLogic.Aspects.Movable.Helpers
{
    public enum ModeOfMovement : byte
    {
        Normal  = 0,
        Fixed = 1,
        FixedSpeed = 2,
        StunMode = 3
    }

    [Serializable]
    public struct MoveEffectorCurve
    {
        [SerializeField] public MoveEffectCurve3D MovementCurve;
        [SerializeField] public UnityEngine.AnimationCurve KCurve;
    }
}
