/*
 * Activates or deactivates a list of scene objects in one tutorial step. Each entry either points
 * at a GameObject directly or names one. Named objects are looked up first in a static cache
 * shared by every instance and then in the scene, and objects found in the scene are added to the
 * cache. Because GameObject.Find sees only active objects, the cache lets a later step re-enable
 * an object that an earlier step hid by name.
 */
using System.Collections.Generic;
using Core;
using UnityEngine;
using Debug = Core.Debug;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
    public class TutorialAction_GameObjects : TutorialAction
    {
        [System.Serializable]
        public struct GameObjectActions
        {
            public GameObject targetGameObject;
            public string gameObjectName;

            public bool activate;
            public bool deactivate;
        }

        /// <summary>
        /// Entries run in array order, so a later entry can undo an earlier one on the same object.
        /// </summary>
        public GameObjectActions[] objects;

        /// <summary>
        /// Static and public, so every TutorialAction_GameObjects shares it and it keeps its
        /// entries across steps.
        /// </summary>
        public static List<GameObject> savedObjects = new List<GameObject>();

        public override void StartAction()
        {
            foreach (var action in objects)
            {
                ActivateGameObject(action);
            }
        }

        /// <summary>
        /// Finds the target for one entry: the direct reference first, then a cached object with
        /// the same name, then a scene search by name.
        /// </summary>
        public void ActivateGameObject(GameObjectActions action)
        {
            GameObject target = action.targetGameObject;

            if (target == null)
            {
                target = FindInSaved(action.gameObjectName);

                // The scene search only runs for a non-empty name, and a hit is cached so later
                // lookups still work after the object is deactivated.
                if (target == null && !string.IsNullOrEmpty(action.gameObjectName))
                {
                    target = GameObject.Find(action.gameObjectName);

                    if (target == null)
                    {
                        // Logs the error and skips this entry, so the remaining entries in
                        // StartAction still run.
                        Debug.LogError("can't find object: " + action.gameObjectName);
                        return;
                    }
                    else
                    {
                        savedObjects.Add(target);
                    }
                }
            }

            // When both flags are set, activate wins; with neither set, the object is only
            // resolved and cached.
            if (action.activate) target.SetActive(true);
            else if (action.deactivate) target.SetActive(false);
        }

        /// <summary>
        /// Linear search comparing names exactly; the first cached object with a matching name is
        /// returned.
        /// </summary>
        private GameObject FindInSaved(string goName)
        {
            foreach (var go in savedObjects)
            {
                if (go.name == goName)
                    return go;
            }

            return null;
        }
    }
}
