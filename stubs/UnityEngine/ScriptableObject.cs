// Stand-in for the Unity engine: ScriptableObject, a data asset that is not part of a GameObject.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A type outside ScriptableObject throws on the cast here; Unity logs an error and returns
    /// null.
    /// </summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject asset = CreateInstance(type, false);
            asset.Enable();
            return asset;
        }

        internal static ScriptableObject CreateInstance(Type type, bool enable)
        {
            var asset = (ScriptableObject)Activator.CreateInstance(type, true);
            Engine.FillSerializedFields(asset, 0);
            Engine.scriptableObjects.Add(asset);
            return asset;
        }

        internal void Enable()
        {
            Engine.Call(this, "Awake");
            Engine.Call(this, "OnEnable");
        }
    }
}
