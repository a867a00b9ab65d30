// The start's part of reading a scene file, which is not written: the serialized references of the
// scene's components, filled in their plainest working form.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// Fills what a scene file would hold for the game's components: a reference field left empty
    /// gets a child object named after the field, holding the component that the field's type asks
    /// for (a prefab field, a template copied at run time, gets an inactive copy that is never
    /// awake); a component of the game's own type that the scene already lists is used instead of a
    /// new one; a sprite field a blank sprite; a config field an empty asset. A public handler method
    /// (no arguments, or arguments with defaults) gets a button named after it, whose click calls it,
    /// as the scene's buttons are wired to the panels. An object made for a field that the code shows on a condition
    /// starts hidden, and a text that a holder of the code's shows lies under it (SceneFiller.Shown.cs).
    /// </summary>
    public sealed partial class SceneFiller
    {
        private const int MaxDepth = 4;

        private static readonly HashSet<string> Messages = new HashSet<string>
        {
            "Awake", "Start", "Update", "LateUpdate", "FixedUpdate", "OnEnable", "OnDisable", "OnDestroy",
            "OnValidate", "Reset", "OnApplicationPause", "OnApplicationFocus", "OnApplicationQuit",
            "OnCustomEnable", "OnCustomDisable", "OnGUI", "OnDrawGizmos", "OnBecameVisible", "OnBecameInvisible",
        };

        private readonly List<Component> listed = new List<Component>();

        /// <summary>Fills the objects of one scene: <paramref name="roots"/> and their children are what the scene lists.</summary>
        public static void Fill(params GameObject[] roots)
        {
            var filler = new SceneFiller();
            foreach (GameObject root in roots)
            {
                filler.listed.AddRange(root.GetComponentsInChildren<Component>(true));
            }

            foreach (Component component in filler.listed.ToArray())
            {
                filler.FillComponent(component, 0, new List<Type>());
            }
        }

        private static bool IsGameType(Type type)
        {
            return type.Assembly == typeof(Core.ClientController).Assembly;
        }

        private void FillComponent(Component component, int depth, List<Type> chain)
        {
            if (!IsGameType(component.GetType()))
            {
                return;
            }

            chain = new List<Type>(chain) { component.GetType() };
            for (Type type = component.GetType(); type != null && IsGameType(type); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false) ||
                        !(field.IsPublic || field.IsDefined(typeof(SerializeField), false)))
                    {
                        continue;
                    }

                    object current = field.GetValue(component);
                    if (current is UnityEngine.Object o && o != null)
                    {
                        continue;
                    }

                    object value = Make(field.FieldType, field.Name, component.transform, depth, chain);
                    if (value != null)
                    {
                        field.SetValue(component, value);
                    }
                }
            }

            Arrange(component);
            if (depth == 0)
            {
                AddHandlerButtons(component);
            }
        }

        private object Make(Type type, string name, Transform parent, int depth, List<Type> chain)
        {
            bool prefab = name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
            if (type == typeof(GameObject))
            {
                return NewObject(name, parent, prefab);
            }

            if (typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour))
                {
                    return null;
                }

                if (IsGameType(type))
                {
                    Component known = listed.FirstOrDefault(c => c != null && c.GetType() == type);
                    if (known != null && !prefab)
                    {
                        return known;
                    }

                    if (depth >= MaxDepth || chain.Contains(type))
                    {
                        return null;
                    }
                }

                GameObject go = NewObject(name, parent, prefab);
                Component component = typeof(Transform).IsAssignableFrom(type)
                    ? (type == typeof(RectTransform) ? go.AddComponent<RectTransform>() : go.transform)
                    : go.GetComponent(type) ?? go.AddComponent(type);
                FillComponent(component, depth + 1, chain);
                return component;
            }

            if (type == typeof(Sprite))
            {
                return new Sprite { name = name };
            }

            if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract && IsGameType(type))
            {
                return ScriptableObject.CreateInstance(type);
            }

            return null;
        }

        private static GameObject NewObject(string name, Transform parent, bool prefab)
        {
            // Under a UI object, a UI object (with a rect transform), as the scene's UI is made.
            var go = !prefab && parent is RectTransform ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            if (prefab)
            {
                EngineLoop.MarkAsPrefab(go);
            }
            else
            {
                go.transform.SetParent(parent, false);
            }

            return go;
        }

        private static void AddHandlerButtons(Component component)
        {
            for (Type type = component.GetType(); type != null && IsGameType(type); type = type.BaseType)
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if (method.ReturnType != typeof(void) || method.IsSpecialName || method.IsGenericMethodDefinition ||
                        Messages.Contains(method.Name) || method.GetParameters().Any(p => !p.HasDefaultValue) ||
                        component.transform.Find(method.Name) != null)
                    {
                        continue;
                    }

                    var go = new GameObject(method.Name, typeof(Button));
                    go.SetActive(false);
                    go.transform.SetParent(component.transform, false);
                    go.AddComponent<HandlerCall>().Set(component, method.Name);
                    go.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// A button's persistent call of a handler method, as the scene file keeps it: the target and
    /// the method's name are serialized, so that a copy of a prefab calls its own copy of the target.
    /// </summary>
    public sealed class HandlerCall : MonoBehaviour
    {
        [SerializeField] private Component target;
        [SerializeField] private string method;

        internal void Set(Component handler, string name)
        {
            target = handler;
            method = name;
        }

        private void Awake()
        {
            GetComponent<Button>().onClick.AddListener(() =>
            {
                MethodInfo call = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .First(m => m.Name == method && m.GetParameters().All(p => p.HasDefaultValue));
                call.Invoke(target, call.GetParameters().Select(p => p.DefaultValue).ToArray());
            });
        }
    }
}
