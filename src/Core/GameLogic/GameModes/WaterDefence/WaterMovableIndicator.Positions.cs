using UnityEngine;

namespace Core.GameLogic.GameModes.WaterDefence
{
    public partial class WaterMovableIndicator
    {
        /// <summary>
        /// How far, and which way, the indicator moves from its start when the team's water is
        /// gone.
        /// </summary>
        [SerializeField] private Vector3 maxDistance;

        private Vector3 startPosition;
        private Vector3 destinationPosition;
    }
}
