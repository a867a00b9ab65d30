/*
 * Serializable from/to pair of any Unity objects. It is set in the Inspector, read-only in code,
 * and used as one entry of the override dictionary.
 */
using JetBrains.Annotations;
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Core.GameLogic.GameObjects
{
    [Serializable]
    public class ObjectOverridePair : IObjectOverridePair
    {
        [SerializeField, UsedImplicitly] private Object fromObject;
        [SerializeField, UsedImplicitly] private Object toObject;

        public Object From => fromObject;
        public Object To => toObject;
    }  
}
