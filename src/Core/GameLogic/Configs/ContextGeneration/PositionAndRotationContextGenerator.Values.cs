using UnityEngine;

namespace Core.GameLogic.Configs.ContextGeneration
{
    public partial class PositionAndRotationContextGenerator
    {
        [SerializeField]
        private Vector3 position;

        /// <summary>
        /// Euler angles, as the rotation entries of PositionAndRotationListContextGenerator.
        /// </summary>
        [SerializeField]
        private Vector3 rotation;
    }
}
