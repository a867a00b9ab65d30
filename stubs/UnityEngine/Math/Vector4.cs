// Stand-in for the Unity engine (UnityEngine.Vector4): a 4D vector (shader parameters).
using System;
using Newtonsoft.Json;

namespace UnityEngine
{
    [Serializable]
    [JsonObject(MemberSerialization.Fields)]
    public struct Vector4
    {
        public float x;
        public float y;
        public float z;
        public float w;
    }
}
