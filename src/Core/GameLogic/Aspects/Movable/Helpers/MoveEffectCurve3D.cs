using System;
using UnityEngine;

namespace Core.GameLogic.Aspects.Movable.Helpers
{
    /// <summary>
    /// A movement effect's offset over time, one curve per axis.
    /// </summary>
    [Serializable]
    public struct MoveEffectCurve3D
    {
        [SerializeField] public AnimationCurve XCurve;
        [SerializeField] public AnimationCurve YCurve;
        [SerializeField] public AnimationCurve ZCurve;
    }
}
