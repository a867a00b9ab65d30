// Stand-in for the Unity engine: its internal bookkeeping of objects, messages, coroutines and destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly Scene DontDestroyOnLoadScene = new Scene("DontDestroyOnLoad", -1);

        private static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<ScriptableObject> scriptableObjects = new List<ScriptableObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(Object target, float at)> destroyQueue = new List<(Object, float)>();
        private static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();

        [ThreadStatic] internal static GameObject ConstructingFor;

        private sealed class InvokeEntry
        {
            internal MonoBehaviour Target;
            internal string Method;
            internal float At;
            internal float Repeat;
        }

        internal static void Register(GameObject go)
        {
            gameObjects.Add(go);
        }

        internal static IEnumerable<GameObject> GameObjects()
        {
            return gameObjects.Where(Object.IsAlive).ToArray();
        }

        /// <summary>Creates a component on <paramref name="go"/>; its messages wait for <see cref="Refresh"/>.</summary>
        internal static Component AttachComponent(GameObject go, Type type)
        {
            GameObject previous = ConstructingFor;
            ConstructingFor = go;
            try
            {
                var component = (Component)Activator.CreateInstance(type, true);
                if (component is Transform transform && go.components.Count > 0)
                {
                    // A RectTransform takes the place of the plain Transform, keeping parent and children.
                    var old = (Transform)go.components[0];
                    transform.localPosition = old.localPosition;
                    transform.localRotation = old.localRotation;
                    transform.localScale = old.localScale;
                    Transform parent = old.parent;
                    if (parent != null)
                    {
                        parent.children[parent.children.IndexOf(old)] = transform;
                        transform.AttachRaw(parent);
                    }

                    foreach (Transform child in old.children.ToArray())
                    {
                        child.AttachRaw(transform);
                    }

                    old.destroyed = true;
                    go.components[0] = transform;
                    return transform;
                }

                FillSerializedFields(component, 0);
                go.components.Add(component);
                if (component is MonoBehaviour behaviour)
                {
                    behaviours.Add(behaviour);
                }

                return component;
            }
            finally
            {
                ConstructingFor = previous;
            }
        }

        /// <summary>Runs Awake, OnEnable and OnDisable as the component's object and enabled state now ask.</summary>
        internal static void Refresh(Component component)
        {
            if (component.destroyed)
            {
                return;
            }

            if (!component.awoken && component.gameObject.activeInHierarchy)
            {
                component.awoken = true;
                Call(component, "Awake");
            }

            if (!component.gameObject.activeInHierarchy)
            {
                StopCoroutines(component as MonoBehaviour, c => true);
            }

            if (component is Behaviour behaviour)
            {
                bool shouldLive = behaviour.enabled && behaviour.gameObject.activeInHierarchy && !behaviour.destroyed && behaviour.awoken;
                if (shouldLive != behaviour.live)
                {
                    behaviour.live = shouldLive;
                    Call(behaviour, shouldLive ? "OnEnable" : "OnDisable");
                }
            }
        }

        internal static void RefreshHierarchy(GameObject go)
        {
            foreach (Component component in go.components.ToArray())
            {
                Refresh(component);
            }

            foreach (Transform child in go.transform.children.ToArray())
            {
                RefreshHierarchy(child.gameObject);
            }
        }

        internal static MethodInfo FindMessage(Type type, string name, int argumentCount)
        {
            var key = (type, name, argumentCount);
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argumentCount && !m.IsGenericMethodDefinition);
                }

                messages[key] = method;
            }

            return method;
        }

        /// <summary>Calls a message such as Awake or Update if the object has it; an exception is logged, as the engine does.</summary>
        internal static bool Call(Object target, string name, params object[] args)
        {
            MethodInfo method = FindMessage(target.GetType(), name, args.Length);
            if (method == null)
            {
                return false;
            }

            try
            {
                object result = method.Invoke(target, args.Length == 0 ? null : args);
                if (result is IEnumerator routine && target is MonoBehaviour behaviour)
                {
                    StartCoroutine(behaviour, routine, null);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }

            return true;
        }

        internal static bool SendMessage(MonoBehaviour target, string name, object value)
        {
            // Unity lets a receiver with no parameters take a message sent with a value, ignoring
            // the value; here a non-null value looks only for a one-parameter method, so a
            // zero-parameter receiver is not called and false is returned.
            return value == null && FindMessage(target.GetType(), name, 0) != null ? Call(target, name) : Call(target, name, value);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                return null;
            }

            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }

            var coroutine = new Coroutine { Owner = owner, Root = routine, MethodName = methodName };
            coroutine.Stack.Push(routine);
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine coroutine in coroutines.Where(c => c.Owner == (object)owner && which(c)).ToArray())
            {
                Finish(coroutine);
            }
        }

        private static void Finish(Coroutine coroutine)
        {
            coroutine.Done = true;
            coroutines.Remove(coroutine);
        }

        /// <summary>Runs the coroutine until it yields something to wait for, or ends.</summary>
        private static void Step(Coroutine coroutine)
        {
            while (!coroutine.Done)
            {
                if (coroutine.Stack.Count == 0)
                {
                    Finish(coroutine);
                    return;
                }

                IEnumerator top = coroutine.Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(coroutine);
                    return;
                }

                if (!moved)
                {
                    coroutine.Stack.Pop();
                    continue;
                }

                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    coroutine.Stack.Push(nested);
                    continue;
                }

                coroutine.Waiting = yielded;
                coroutine.WaitingSinceFrame = Time.frameCount;
                coroutine.ResumeAt = yielded is WaitForSeconds wait ? Time.time + wait.Seconds : 0f;
                return;
            }
        }

        /// <summary>Resumes the coroutines whose wait of this kind is over.</summary>
        internal static void ResumeCoroutines(Func<Coroutine, bool> due)
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (!coroutine.Done && due(coroutine))
                {
                    Step(coroutine);
                }
            }
        }

        internal static bool DueAfterUpdate(Coroutine c)
        {
            if (c.WaitingSinceFrame >= Time.frameCount)
            {
                return false;
            }

            switch (c.Waiting)
            {
                case WaitForEndOfFrame _:
                case WaitForFixedUpdate _:
                    return false;
                case WaitForSeconds _:
                    return Time.time >= c.ResumeAt;
                case Coroutine other:
                    return other.Done;
                case AsyncOperation operation:
                    return operation.isDone;
                default:
                    return true;
            }
        }

        internal static void Invoke(MonoBehaviour target, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { Target = target, Method = method, At = Time.time + time, Repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            invokes.RemoveAll(i => i.Target == (object)target && (method == null || i.Method == method));
        }

        internal static bool IsInvoking(MonoBehaviour target, string method)
        {
            return invokes.Any(i => i.Target == (object)target && i.Method == method);
        }

        internal static void RunInvokes()
        {
            foreach (InvokeEntry entry in invokes.Where(i => i.At <= Time.time).ToArray())
            {
                if (!Object.IsAlive(entry.Target))
                {
                    invokes.Remove(entry);
                    continue;
                }

                if (entry.Repeat > 0f)
                {
                    entry.At += entry.Repeat;
                }
                else
                {
                    invokes.Remove(entry);
                }

                Call(entry.Target, entry.Method);
            }
        }

        internal static void ScheduleDestroy(Object target, float at)
        {
            destroyQueue.Add((target, at));
        }

        internal static void RunDestroyQueue()
        {
            foreach (var entry in destroyQueue.Where(e => e.at <= Time.time).ToArray())
            {
                destroyQueue.Remove(entry);
                if (Object.IsAlive(entry.target))
                {
                    DestroyNow(entry.target);
                }
            }
        }

        internal static void DestroyNow(Object target)
        {
            switch (target)
            {
                case GameObject go:
                    foreach (Transform child in go.transform.children.ToArray())
                    {
                        DestroyNow(child.gameObject);
                    }

                    for (int i = go.components.Count - 1; i >= 0; i--)
                    {
                        TearDown(go.components[i]);
                    }

                    go.destroyed = true;
                    go.transform.parent?.children.Remove(go.transform);
                    gameObjects.Remove(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not allowed.");
                    break;
                case Component component:
                    TearDown(component);
                    component.gameObject.components.Remove(component);
                    break;
                case ScriptableObject asset:
                    Call(asset, "OnDisable");
                    Call(asset, "OnDestroy");
                    asset.destroyed = true;
                    scriptableObjects.Remove(asset);
                    break;
                default:
                    target.destroyed = true;
                    break;
            }
        }

        private static void TearDown(Component component)
        {
            if (component is Behaviour behaviour && behaviour.live)
            {
                behaviour.live = false;
                Call(behaviour, "OnDisable");
            }

            if (component.awoken)
            {
                Call(component, "OnDestroy");
            }

            if (component is MonoBehaviour mono)
            {
                StopCoroutines(mono, c => true);
                CancelInvoke(mono, null);
                behaviours.Remove(mono);
            }

            component.destroyed = true;
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (GameObject go in GameObjects())
            {
                if (!includeInactive && !go.activeInHierarchy)
                {
                    continue;
                }

                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                }

                foreach (Component component in go.GetComponents(type))
                {
                    yield return component;
                }
            }

            foreach (ScriptableObject asset in scriptableObjects.Where(type.IsInstanceOfType).ToArray())
            {
                yield return asset;
            }
        }

        /// <summary>Destroys every object of the scenes that a single-mode scene load unloads.</summary>
        internal static void UnloadScenes()
        {
            foreach (GameObject go in GameObjects().Where(g => g.transform.parent == null && g.scene != DontDestroyOnLoadScene && !g.isPrefab))
            {
                DestroyNow(go);
            }
        }

        internal static void Reset()
        {
            foreach (GameObject go in GameObjects().Where(g => g.transform.parent == null))
            {
                DestroyNow(go);
            }

            gameObjects.Clear();
            scriptableObjects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            invokes.Clear();
        }

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            // By reference, as the engine keeps objects: a script may override Equals and GetHashCode.
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            switch (original)
            {
                case GameObject go:
                    return CloneGameObject(go, parent, worldPositionStays, position, rotation, map);
                case Component component:
                    CloneGameObject(component.gameObject, parent, worldPositionStays, position, rotation, map);
                    return map[component];
                default:
                    Object copy = original is ScriptableObject
                        ? ScriptableObject.CreateInstance(original.GetType(), false)
                        : (Object)NewInstance(original.GetType());
                    map[original] = copy;
                    CopyFields(original, copy, map, 0);
                    copy.name = original.name + "(Clone)";
                    copy.NewInstanceId();
                    if (copy is ScriptableObject asset)
                    {
                        asset.Enable();
                    }

                    return copy;
            }
        }

        private static GameObject CloneGameObject(GameObject original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation, Dictionary<Object, Object> map)
        {
            GameObject clone = CreateShell(original, map);
            clone.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map, 0);
                }
            }

            Transform transform = clone.transform;
            if (parent != null)
            {
                transform.AttachRaw(parent);
                clone.scene = parent.gameObject.scene;
                if (worldPositionStays && position == null)
                {
                    transform.position = original.transform.position;
                    transform.rotation = original.transform.rotation;
                }
            }

            if (position != null)
            {
                transform.position = position.Value;
                transform.rotation = rotation.Value;
            }

            RefreshHierarchy(clone);
            return clone;
        }

        private static GameObject CreateShell(GameObject original, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(original.name, original.transform.GetType(), original.activeSelf)
            {
                tag = original.tag,
                layer = original.layer,
            };
            map[original] = clone;
            map[original.transform] = clone.transform;
            foreach (Component component in original.components.Skip(1).Where(c => !c.destroyed))
            {
                map[component] = AttachComponent(clone, component.GetType());
            }

            foreach (Transform child in original.transform.children)
            {
                CreateShell(child.gameObject, map).transform.AttachRaw(clone.transform);
            }

            return clone;
        }

        /// <summary>
        /// Copies what the engine serializes: the public and [SerializeField] fields of the game's
        /// types, every field of the stand-in's own types but those marked [NonSerialized].
        /// References to objects inside the copied hierarchy point to their copies.
        /// </summary>
        private static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            for (Type type = from.GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                bool engineType = type.Assembly == typeof(Engine).Assembly;
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        continue;
                    }

                    if (engineType || field.IsPublic || field.IsDefined(typeof(SerializeField), false))
                    {
                        object value = field.GetValue(from);
                        if (engineType || value == null || IsSerializable(value.GetType()))
                        {
                            field.SetValue(to, engineType && !(value is Object) ? CopyValue(value, map, depth, true) : CopyValue(value, map, depth, false));
                        }
                    }
                }
            }
        }

        private static object NewInstance(Type type)
        {
            return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
        }

        /// <summary>
        /// What the engine's serializer gives a new component or asset: serialized strings, arrays,
        /// lists and [Serializable] objects of the game's types are never null but empty.
        /// </summary>
        internal static void FillSerializedFields(object target, int depth)
        {
            for (Type type = target.GetType(); type != null && type.Assembly != typeof(Engine).Assembly; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false) ||
                        !(field.IsPublic || field.IsDefined(typeof(SerializeField), false)))
                    {
                        continue;
                    }

                    Type fieldType = field.FieldType;
                    object current = field.GetValue(target);
                    if (current != null)
                    {
                        Type currentType = current.GetType();
                        if (depth < 10 && !currentType.IsPrimitive && !currentType.IsEnum && !(current is Object) && !(current is Delegate) &&
                            currentType.Assembly != typeof(Engine).Assembly && currentType.IsDefined(typeof(SerializableAttribute), false))
                        {
                            FillSerializedFields(current, depth + 1);
                            field.SetValue(target, current);
                        }

                        continue;
                    }

                    if (fieldType == typeof(string))
                    {
                        field.SetValue(target, "");
                    }
                    else if (fieldType.IsArray && fieldType.GetArrayRank() == 1 && IsSerializable(fieldType))
                    {
                        field.SetValue(target, Array.CreateInstance(fieldType.GetElementType(), 0));
                    }
                    else if (fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(fieldType))
                    {
                        field.SetValue(target, Activator.CreateInstance(fieldType));
                    }
                    else if (depth < 10 && fieldType.IsClass && !fieldType.IsAbstract && !typeof(Object).IsAssignableFrom(fieldType) &&
                             !typeof(Delegate).IsAssignableFrom(fieldType) && fieldType.IsDefined(typeof(SerializableAttribute), false))
                    {
                        object value = NewInstance(fieldType);
                        FillSerializedFields(value, depth + 1);
                        field.SetValue(target, value);
                    }
                }
            }
        }

        private static bool IsSerializable(Type type)
        {
            if (type.IsArray)
            {
                return IsSerializable(type.GetElementType());
            }

            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializable(type.GetGenericArguments()[0]);
            }

            // Every value type passes here, so a struct without [Serializable] is filled and
            // copied; Unity's serializer skips custom structs that lack that attribute.
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
                   || type.IsValueType || type.IsDefined(typeof(SerializableAttribute), false);
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth, bool shallowFallback)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object copy) ? copy : o;
                case string _:
                    return value;
                case Array array:
                    Array newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        newArray.SetValue(CopyValue(array.GetValue(i), map, depth, shallowFallback), i);
                    }

                    return newArray;
            }

            Type type = value.GetType();
            if (type.IsValueType)
            {
                return value;
            }

            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    list.Add(CopyValue(item, map, depth, shallowFallback));
                }

                return list;
            }

            if (type.IsDefined(typeof(SerializableAttribute), false) && depth < 10 && !typeof(Delegate).IsAssignableFrom(type))
            {
                object copy = NewInstance(type);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }

            return shallowFallback ? value : null;
        }
    }
}
