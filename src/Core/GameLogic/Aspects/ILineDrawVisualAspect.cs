using UnityEngine;

namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// Draws a line effect between two points, or between two transforms that it follows, each
    /// end moved by its offset.
    /// </summary>
    public interface ILineDrawVisualAspect : IAspect
    {
        void DrawLineEffect(Vector3 from, Vector3 to);
        /// <summary>
        /// With useColliders each end sits on its transform's collider, on the side facing the
        /// other end, instead of at the transform's position.
        /// </summary>
        void DrawLineEffect(Transform from, Transform to, Vector3 fromOffset, Vector3 toOffset, bool useColliders);
    }
}
