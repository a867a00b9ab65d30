/*
 * Scene-placed singleton base in which the newest instance wins. Awake destroys the game object of
 * any earlier instance with a warning and takes over Instance, and OnDestroy clears Instance only
 * when the object being destroyed is the current one.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Scripts.UI.Patterns
{
    public class SingletonMonobehaviour<T> : MonoBehaviour where T : SingletonMonobehaviour<T>
    {
        public static T Instance
        {
            get;
            private set;
        }

        /// <summary>
        /// Subclasses that override this must call base.Awake, or they never become Instance.
        /// </summary>
        [UsedImplicitly]
        protected virtual void Awake()
        {
            if (Instance != null)
            {
                Destroy(Instance.gameObject);
                Debug.LogWarningFormat("You tried instantiate - {0} second time, but it's singleton! Prev obj will be destroyed.", GetType().FullName);
            }

            Instance = (T) this;
        }

        [UsedImplicitly]
        protected virtual void OnDestroy()
        {
            if (Instance == null)
                return;

            // Keeps a replaced instance, destroyed after the new one took over, from clearing the
            // new reference.
            if (Instance.gameObject == gameObject || Instance == this) {
                Instance = null;
            }
        }
    }
}
