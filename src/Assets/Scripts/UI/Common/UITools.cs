/*
 * Extension methods that instantiate a prefab and, when both the clone and the parent exist,
 * attach it under the parent. The clone gets zero local position, identity rotation and unit
 * scale. With a null parent, the clone stays at the scene root with the prefab's own transform.
 * The generic overload does the same for a component and returns the component on the clone.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Common
{
    public static class UITools
    {
        public static GameObject AddChild(this GameObject parent, GameObject prefab)
        {
            var go = Object.Instantiate(prefab);

            if (go != null && parent != null)
            {
                var transform = go.transform;
                // Parenting keeps local values, and the next lines then reset them whatever the
                // prefab had.
                transform.SetParent(parent.transform, false);
                transform.localPosition = Vector3.zero;
                transform.localRotation = Quaternion.identity;
                transform.localScale = Vector3.one;
            }

            return go;
        }


        public static T AddChild<T>(this GameObject parent, T prefab) where T : MonoBehaviour
        {
            var instance = Object.Instantiate(prefab);

            if (instance != null && parent != null)
            {
                var transform = instance.transform;
                transform.SetParent(parent.transform, false);
                transform.localPosition = Vector3.zero;
                transform.localRotation = Quaternion.identity;
                transform.localScale = Vector3.one;
            }

            return instance;
        }
    }
}
