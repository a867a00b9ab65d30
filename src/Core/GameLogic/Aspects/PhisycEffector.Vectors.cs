using UnityEngine;

namespace Core.GameLogic.Aspects
{
    public partial class PhisycEffector
    {
        /// <summary>
        /// Centre of a radial effector; sent with every type.
        /// </summary>
        public Vector3 Position;

        /// <summary>
        /// Push direction of a ToDirection effector.
        /// </summary>
        public Vector3 Direction;
    }
}
