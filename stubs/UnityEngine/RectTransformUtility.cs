// Stand-in for the Unity engine's UI module (UnityEngine.RectTransformUtility): conversions between screen points and rectangles.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        /// <summary>
        /// The screen point in the rectangle's local space. Without a camera (an overlay canvas)
        /// screen pixels are world units; with one, the point's ray meets the rectangle's plane.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world = screenPoint;
            if (cam != null)
            {
                Ray ray = cam.ScreenPointToRay(screenPoint);
                Vector3 normal = rect.rotation * Vector3.back;
                float along = Vector3.Dot(ray.direction, normal);
                float distance = along == 0f ? -1f : Vector3.Dot(rect.position - ray.origin, normal) / along;
                if (distance < 0f)
                {
                    localPoint = Vector2.zero;
                    return false;
                }

                world = ray.origin + ray.direction * distance;
            }

            localPoint = rect.InverseTransformPoint(world);
            return true;
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
        }
    }
}
