/*
 * Serializable pairing of a handler type name string with a prefab.
 */
using System;
using UnityEngine;

namespace UI.UGUI
{
    [Serializable]
    public struct TypedPrefab
    {
        public string handlerType;
        public GameObject prefab;
    }
}
