using UnityEngine;

namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// The direction the owner faces.
    /// </summary>
    public interface IFaceDirectionAspect : IAspect, IReleasable
    {
        Vector3 FaceDirection { get; }
        void SetFaceDirection(Vector3 newDirection);
    }
}
