// Stand-in for the Unity engine: GameObject, a named holder of components in the Transform hierarchy.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's GameObject. Each object attaches its Transform first, then registers with
    /// Engine, and reads that first component back as its transform. Every component lookup skips
    /// destroyed components, and the child and parent searches also skip inactive objects unless
    /// asked to include them.
    /// </summary>
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool activeSelfFlag = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, typeof(Transform), true)
        {
        }

        internal GameObject(string name, Type transformType, bool active)
        {
            this.name = name;
            activeSelfFlag = active;
            scene = SceneManager.GetActiveScene();
            Engine.AttachComponent(this, transformType);
            Engine.Register(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Scene scene { get; internal set; }

        /// <summary>
        /// This stub stores any string as a tag. Unity throws a UnityException when an object is
        /// given a tag that is not defined in the Tag Manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        /// <summary>
        /// This stub stores any int as the layer. Unity logs an error when a value outside 0 to 31
        /// is set.
        /// </summary>
        public int layer { get; set; }

        public bool isStatic { get; set; }

        /// <summary>A template that the start or a test registers, as the engine keeps prefabs: never awake, never found, only copied.</summary>
        internal bool isPrefab;

        public bool activeSelf
        {
            get { return activeSelfFlag; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = transform.parent;
                return activeSelfFlag && !destroyed && !isPrefab && (parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value)
            {
                return;
            }

            activeSelfFlag = value;
            Engine.RefreshHierarchy(this);
        }

        public bool CompareTag(string tagName)
        {
            return tag == tagName;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (required != null && GetComponent(required) == null)
                    {
                        AddComponent(required);
                    }
                }
            }

            Component component = Engine.AttachComponent(this, componentType);
            Engine.Refresh(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        }

        public Component GetComponent(string type)
        {
            return components.FirstOrDefault(c => c.GetType().Name == type && !c.destroyed);
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            return components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponents<T>());
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            return GetComponentsInChildren(type, includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponentsInChildren<T>(includeInactive));
        }

        public void GetComponentsInChildren<T>(List<T> results)
        {
            GetComponentsInChildren(false, results);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var found = new List<Component>();
            CollectInChildren(type, includeInactive, found);
            return found.ToArray();
        }

        private void CollectInChildren(Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }

            found.AddRange(GetComponents(type));
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.CollectInChildren(type, includeInactive, found);
            }
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            return GetComponentsInParent<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    found.AddRange(t.gameObject.GetComponents<T>());
                }
            }

            return found.ToArray();
        }

        /// <summary>Calls the method of that name on every MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
            {
                received |= Engine.SendMessage(behaviour, methodName, value);
            }

            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        /// <summary>The first active object with this name, or this path of names ("a/b").</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.GameObjects())
            {
                if (go.activeInHierarchy && go.transform.parent == null)
                {
                    Transform found = go.name == name ? go.transform : null;
                    if (found == null && name.StartsWith(go.name + "/"))
                    {
                        found = go.transform.Find(name.Substring(go.name.Length + 1));
                    }

                    found = found ?? FindDeep(go.transform, name);
                    if (found != null && found.gameObject.activeInHierarchy)
                    {
                        return found.gameObject;
                    }
                }
            }

            return null;
        }

        private static Transform FindDeep(Transform root, string name)
        {
            foreach (Transform child in root.children)
            {
                Transform found = child.name == name ? child : FindDeep(child, name);
                if (found != null && found.gameObject.activeInHierarchy)
                {
                    return found;
                }
            }

            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        /// <summary>
        /// This stub returns an empty array for a tag that is not defined. Unity throws a
        /// UnityException for it.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.GameObjects().Where(go => go.activeInHierarchy && go.CompareTag(tag)).ToArray();
        }
    }
}
