/*
 * Builds and queries a Dictionary that maps original Unity objects to their replacements.
 * AddOverides fills it from a GameObjectConfig's own config pairs and then from each of its
 * override configs, keeping the first replacement for any source. GetOverrideForObject then swaps
 * an object for its replacement when one exists.
 */
using Core.ComplexValue;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Configures;

using System.Collections.Generic;

using UnityEngine.EventSystems;

using UnityEngine;

using Object = UnityEngine.Object;


namespace Core.GameLogic.GameObjects
{
    public static class ObjectOverrideExtensions
    {
        public static void AddOverides(this Dictionary<Object, Object> objectOverriders, GameObjectConfig objectConfig)
        {
            // A null dictionary or a null config is ignored without logging.
            if (objectOverriders == null || objectConfig == null) return;

            objectOverriders.AddOverides(objectConfig.ObjectOverriders.ConfigOverriders, objectConfig.name);

            foreach(var overrider in objectConfig.ObjectOverriders.OverridersConfigs)
                objectOverriders.AddOverides(overrider.GetPairsEnumerable(), objectConfig.name);
        }

        public static TObj GetOverrideForObject<TObj>(this Dictionary<Object, Object> objectOverriders, TObj obj) where TObj : Object
        {
            // Unity's overloaded != treats a destroyed object as null, so such an object is
            // returned as it is, without a lookup.
            if (obj != null && objectOverriders.ContainsKey(obj))
            {
                // The as cast yields null if the stored replacement is not a TObj.
                return objectOverriders[obj] as TObj;
            }

            return obj;
        }

        public static void AddOverides(this Dictionary<Object, Object> objectOverriders, IEnumerable<IObjectOverridePair> overridesForAdd, string  debugName = null)
        {
            foreach (var overridePair in overridesForAdd)
            {
                // Duplicates are not overwritten. With pairs A→B then A→C, A keeps B and the
                // second pair is only logged.
                if (objectOverriders.ContainsKey(overridePair.From))
                {
                    Debug.LogErrorVisuals($"Дубликат в оверрайдах, для обьекта: {debugName} оверрайд From: {overridePair.From}");
                }
                else
                {
                    objectOverriders.Add(overridePair.From, overridePair.To);
                }

            }
        }
    }  
}
