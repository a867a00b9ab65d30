/*
 * Configures TrajectoryMovableAspect as an IMovableAspect with a three-axis movement curve, a
 * plain flying time and a modifiable flying time.
 */
using Core.ComplexValue;
using UnityEngine;
using UnityEngine.Serialization;

namespace Core.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "TrajectoryMovableAspect", menuName = "Configs/AspectConfigs/MovableAspectConfigs/TrajectoryMovableAspect")]
    [System.Serializable]
    public class TrajectoryMovableAspectConfig : AspectConfigBase<IMovableAspect, TrajectoryMovableAspect>
    {
        /// <summary>
        /// Three AnimationCurves that are sampled together to give a Vector3 over time.
        /// </summary>
        [System.Serializable]
        public struct AnimationCurve3D
        {
            [SerializeField]
            public AnimationCurve XCurve;

            [SerializeField]
            public AnimationCurve YCurve;

            [SerializeField]
            public AnimationCurve ZCurve;

            /// <summary>
            /// Samples all three curves at the same time. If at 0.5 the curves give 1, 2 and 0, the
            /// result is (1, 2, 0).
            /// </summary>
            public Vector3 Evaluate(float time)
            {
                return new Vector3(XCurve.Evaluate(time), YCurve.Evaluate(time), ZCurve.Evaluate(time));
            }
        }

        [SerializeField]
        public AnimationCurve3D MovementCurve;

        /// <summary>
        /// FlyingTime defaults to 1. FlyingTimeData starts as a new ComplexFloatData with no base
        /// value set.
        /// </summary>
        [SerializeField]
        public float FlyingTime = 1;

        [SerializeField]
        public ComplexFloatData FlyingTimeData = new ComplexFloatData();
    }
}
