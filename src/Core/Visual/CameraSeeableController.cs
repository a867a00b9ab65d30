using System;
using System.Collections.Generic;
using UnityEngine;

namespace Core.Visual
{
    /// <summary>
    /// Tells whether an object is in the main camera's view, and tells subscribers when that
    /// changes (checked once a frame by a helper object made on first subscription).
    /// </summary>
    public class CameraSeeableController : MonoBehaviour
    {
        private static CameraSeeableController instance;

        private readonly Dictionary<Component, Subscription> subscriptions = new Dictionary<Component, Subscription>();

        private class Subscription
        {
            public bool IsSeeable;
            public Action<bool> OnChange;
        }

        /// <summary>
        /// True when the object's position is in front of the main camera and inside its view; with
        /// no main camera nothing is seeable.
        /// </summary>
        public static bool IsSeeable(Component target)
        {
            var camera = Camera.main;
            if (camera == null || target == null)
            {
                return false;
            }

            var viewportPoint = camera.WorldToViewportPoint(target.transform.position);
            return viewportPoint.z > 0f && viewportPoint.x >= 0f && viewportPoint.x <= 1f &&
                   viewportPoint.y >= 0f && viewportPoint.y <= 1f;
        }

        public static void SubscribeOnSeeableStatus(Component target, Action<bool> onChange)
        {
            if (instance == null)
            {
                var controllerObject = new GameObject(nameof(CameraSeeableController));
                DontDestroyOnLoad(controllerObject);
                instance = controllerObject.AddComponent<CameraSeeableController>();
            }

            Subscription subscription;
            if (!instance.subscriptions.TryGetValue(target, out subscription))
            {
                subscription = new Subscription { IsSeeable = IsSeeable(target) };
                instance.subscriptions[target] = subscription;
            }

            subscription.OnChange += onChange;
        }

        public static void UnsubscribeFromSeeableStatus(Component target, Action<bool> onChange)
        {
            Subscription subscription;
            if (instance == null || !instance.subscriptions.TryGetValue(target, out subscription))
            {
                return;
            }

            subscription.OnChange -= onChange;
            if (subscription.OnChange == null)
            {
                instance.subscriptions.Remove(target);
            }
        }

        private void LateUpdate()
        {
            foreach (var pair in new List<KeyValuePair<Component, Subscription>>(subscriptions))
            {
                // A destroyed object stops being watched.
                if (pair.Key == null)
                {
                    subscriptions.Remove(pair.Key);
                    continue;
                }

                var isSeeable = IsSeeable(pair.Key);
                if (isSeeable != pair.Value.IsSeeable)
                {
                    pair.Value.IsSeeable = isSeeable;
                    pair.Value.OnChange?.Invoke(isSeeable);
                }
            }
        }
    }
}
