using Core.GameLogic.Aspects.CaptureAspects;
using UnityEngine;

namespace Core.GameLogic.GameModes
{
    public static class MovableExtensions
    {
        /// <summary>
        /// Двигает юнит в сторону новой точки.
        /// </summary>
        /// <param name="currentPosition">
        /// Текущая позиция.
        /// </param>
        /// <param name="destination">
        /// Целевая позиция.
        /// </param>
        /// <param name="factor">
        /// Шаг.
        /// </param>
        /// <returns>
        /// Текущая позиция.
        /// </returns>
        public static Vector3 PrecisionMove(this Vector3 currentPosition, Vector3 destination, float factor)
        {
            Vector3 distance = destination - currentPosition;
            Vector3 step = distance.normalized * factor;

            // Compares squared lengths to avoid square roots; e.g. 0.3 away with factor 0.5
            // returns the destination. With zero distance the normalized vector is zero, so the
            // destination is returned.
            if (distance.sqrMagnitude <= step.sqrMagnitude)
            {
                return destination;
            }

            // A negative factor steps away from the destination and never reaches it.
            return currentPosition + step;
        }
    }
    [System.Serializable]
    public class CapturableBridgeAspectContainer
    {
        [SerializeField] public int UniqueAspectId;
        [SerializeField] public CapturableBridgeAspect CapturableBridgeAspect;
    }

    [System.Serializable]
    public class FlagReactionBlockers
    {
        [SerializeField] public int UniqueIdArea;
        [SerializeField] public CapturableBridgeAspect[] BlockersAspects;
    }
}
