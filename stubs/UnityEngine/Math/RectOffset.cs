// Stand-in for the Unity engine (UnityEngine.RectOffset): the padding of a layout group, in pixels.
using System;

namespace UnityEngine
{
    [Serializable]
    public class RectOffset
    {
        public int left { get; set; }

        public int top { get; set; }
    }
}
