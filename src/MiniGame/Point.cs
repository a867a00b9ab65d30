using System;

namespace MiniGame
{
    /// <summary>
    /// Left and right edges of an object along x, in its parent's local space.
    /// </summary>
    [Serializable]
    public struct Point
    {
        public float Left;
        public float Right;
    }
}
