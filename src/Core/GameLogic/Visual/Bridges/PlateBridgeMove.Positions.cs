using UnityEngine;

namespace Core.GameLogic.Visual.Bridges
{
    public partial class PlateBridgeMove
    {
        /// <summary>
        /// The plate's whole travel, from where it starts to where it stands when fully captured.
        /// </summary>
        [SerializeField]
        private Vector3 moveDistance;

        private Vector3 startPosition;
        private Vector3 destinationPosition;
    }
}
