using UnityEngine;

namespace Core.GameLogic.Configs.ContextGeneration
{
    public partial class Container
    {
        /// <summary>
        /// A position, or a rotation as Euler angles.
        /// </summary>
        public Vector3 Vector;
    }
}
