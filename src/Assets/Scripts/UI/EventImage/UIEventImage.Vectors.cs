using UnityEngine;

namespace Assets.Scripts.UI.EventImage
{
    public partial class UIEventImage
    {
        /// <summary>
        /// Screen point the image flies to, set by ShowAndMove.
        /// </summary>
        private Vector2 destinationPosition;

        /// <summary>
        /// Point on the straight line to destinationPosition; the drawn position adds offsetVector.
        /// </summary>
        private Vector2 virtualVector;

        /// <summary>
        /// Sideways arc offset added to virtualVector.
        /// </summary>
        private Vector2 offsetVector;
    }
}
