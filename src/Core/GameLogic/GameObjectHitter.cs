/*
 * Dispatches screen taps to callbacks registered per game object. Each frame it takes the newest
 * touch that has just begun and raycasts from the main camera up to maxRaycastDistance. It then
 * runs the callbacks of every hit object that has subscribers, and raises the static IgnoreNextHit
 * flag.
 */
using Core.GameLogic.GameObjects;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Core.GameLogic
{
    public class GameObjectHitter
    {
        private const float maxRaycastDistance = 100;

        private readonly Dictionary<IGameObject, List<Action>> subscribes;

        public GameObjectHitter()
        {
            subscribes = new Dictionary<IGameObject, List<Action>>();
        }

        public void SubscribeToHit(IGameObject hittedObject, Action hittedAction)
        {
            if (!subscribes.ContainsKey(hittedObject))
            {
                subscribes.Add(hittedObject, new List<Action>());
            }

            // Subscribing the same action twice adds it twice, so it then runs twice per tap.
            subscribes[hittedObject].Add(hittedAction);
        }

        public void UnsubscribeToHit(IGameObject hittedObject, Action hittedAction)
        {
            if (!subscribes.ContainsKey(hittedObject))
            {
                Debug.LogError("You try unsubcsribe missed IGameObject!");
                return;
            }

            // List.Remove drops only the first matching delegate, and the object's list stays in
            // the dictionary even when it becomes empty.
            subscribes[hittedObject].Remove(hittedAction);
        }

        /// <summary>
        /// Set to true after any callback runs; this class never resets it.
        /// </summary>
        public static bool IgnoreNextHit;
        public void Update()
        {
            SharedSingletons.Game.GameObjectHitter.GetObjectInderMouse();
        }

        public void GetObjectInderMouse()
        {
            // Only the last touch counts, and only in its Began phase. A touch at exactly screen
            // position (0,0) is treated as no touch.
            Vector2 touchPos = Input.touches.Length > 0 && Input.touches[Input.touches.Length - 1].phase == TouchPhase.Began ? Input.touches[Input.touches.Length - 1].position : Vector2.zero;
            if (touchPos == Vector2.zero)
            {
                return;
            }

            // RaycastAll returns every collider along the ray, in no guaranteed order, so
            // overlapping subscribed objects all fire on the same tap.
            var raycasts = Physics.RaycastAll(Camera.main.ScreenPointToRay(touchPos), maxRaycastDistance);
            foreach (var raycast in raycasts)
            {
                var go = raycast.collider.GetComponent<IGameObject>();
                if (go == null)
                {
                    continue;
                }
                
                if (subscribes.ContainsKey(go))
                {
                    var subscribers = subscribes[go];
                    // A callback must not subscribe or unsubscribe this same object, because
                    // changing the list during the foreach throws InvalidOperationException.
                    foreach (var a in subscribers)
                    {
                        if (a != null)
                        {
                            a();
                            IgnoreNextHit = true;
                        }
                    }
                }
            }
        }
    }
}
