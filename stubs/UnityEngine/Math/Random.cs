// Stand-in for the Unity engine (UnityEngine.Random): Unity's random helpers, backed by System.Random.
namespace UnityEngine
{
    public static class Random
    {
        private const int FloatSteps = 1 << 24;
        private static readonly System.Random generator = new System.Random();

        /// <summary>A random float in [0, 1], both ends included.</summary>
        public static float value
        {
            get { return generator.Next(0, FloatSteps + 1) / (float)FloatSteps; }
        }

        /// <summary>A random float in [min, max], both ends included.</summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        /// <summary>A random int in [min, max): max is excluded, and min == max gives min. With max below min, (max, min].</summary>
        public static int Range(int min, int max)
        {
            if (min < max)
            {
                return (int)generator.NextInt64(min, max);
            }
            if (min > max)
            {
                return (int)(min - generator.NextInt64(0, (long)min - max));
            }
            return min;
        }

        /// <summary>A random point inside (or on) the circle of radius 1.</summary>
        public static Vector2 insideUnitCircle
        {
            get
            {
                while (true)
                {
                    Vector2 point = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
                    if (point.sqrMagnitude <= 1f)
                    {
                        return point;
                    }
                }
            }
        }

        /// <summary>A random point inside (or on) the sphere of radius 1.</summary>
        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 point = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (point.sqrMagnitude <= 1f)
                    {
                        return point;
                    }
                }
            }
        }
    }
}
