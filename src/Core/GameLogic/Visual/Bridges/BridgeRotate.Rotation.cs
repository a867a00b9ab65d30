using UnityEngine;

namespace Core.GameLogic.Visual.Bridges
{
    public partial class BridgeRotate
    {
        /// <summary>
        /// Euler angles turned per unit of capture progress.
        /// </summary>
        [SerializeField]
        private Vector3 rotationSpeed;
    }
}
