using UnityEngine;

namespace Assets.Scripts.UI.MiniMap.Indicators
{
    /// <summary>
    /// A minimap indicator that follows a world object.
    /// </summary>
    public interface IMovableIndicator
    {
        GameObject Owner { get; }

        void Initialize(GameObject newOwner, bool isNeedMoveImmediately);

        void UpdatePosition();

        void Destroy();
    }
}
