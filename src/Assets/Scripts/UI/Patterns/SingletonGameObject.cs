/*
 * Lazily created singleton base. The first read of Instance, or a read after the instance was
 * destroyed, instantiates the prefab at Resources path Singletones/<type name>, renames the copy
 * and calls Initialize on it once.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Scripts.UI.Patterns
{
    public class SingletonGameObject<T> : MonoBehaviour where T : SingletonGameObject<T>
    {
        private static T instance;
        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    string name = typeof(T).Name;
                    // Instantiate throws if no asset of type T is found at that path.
                    instance = Instantiate(Resources.Load<T>("Singletones/" + name));
                    instance.name = "Singleton-" + name;
                    instance.Initialize();
                }
                return instance;
            }
        }

        protected virtual void Initialize()
        {
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            // Clearing the reference lets the next access create a fresh copy.
            instance = null;
        }
    }
}
