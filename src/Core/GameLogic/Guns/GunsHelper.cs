/*
 * Static helper that measures the horizontal angle, in degrees, between a facing direction and the
 * line from the hunter's collider-bounds center to the target's.
 */
using UnityEngine;

namespace Core.GameLogic.Guns
{
    public static class GunsHelper
    {
        public static float GetAngleBetweenTargetAndFacingDirection(GameObjects.IGameObject hunter,
          GameObjects.IGameObject target, Vector3 facingDirection)
        {
            if (hunter?.Collider == null || target?.Collider == null)
            {
                Debug.LogError("Hunter, target or their collider are null!");
                // This is a sentinel above any real result, because Vector3.Angle never returns
                // more than 180.
                return 999f;
            }
            var hunterPosition = hunter.Collider.bounds.center;
            var v = target.Collider.bounds.center - hunterPosition;
            v.y = 0.0f;
            v.Normalize();

            return Vector3.Angle(v, facingDirection);
        }
    }
}
