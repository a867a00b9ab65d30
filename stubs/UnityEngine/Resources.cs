// Stand-in for the Unity engine: Resources, the assets that the build holds by path; here those that the start or a test registered.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Resources
    {
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>Makes <paramref name="asset"/> loadable at <paramref name="path"/> (a GameObject is kept as a prefab).</summary>
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject prefab)
            {
                EngineLoop.MarkAsPrefab(prefab);
            }

            assets[path] = asset;
        }

        public static Object Load(string path)
        {
            return assets.TryGetValue(path, out Object asset) ? asset : null;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset = Load(path);
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = path.TrimEnd('/') + "/";
            return assets.Where(a => a.Key == path || a.Key.StartsWith(folder)).Select(a => a.Value).OfType<T>().ToArray();
        }

        public static void UnloadAsset(Object assetToUnload)
        {
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            var operation = new AsyncOperation();
            operation.Complete();
            return operation;
        }

        /// <summary>Every loaded object of the type, inactive ones and prefabs included.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            return Engine.FindObjects(typeof(T), true).OfType<T>().ToArray();
        }
    }
}
