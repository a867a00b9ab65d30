// Stand-in for the Unity engine: Shader, an asset known by its name; nothing is compiled or rendered.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> byName = new Dictionary<string, Shader>();

        /// <summary>
        /// The shader of that name. The build holds every shader that the game asks for by name, so the
        /// first call makes it and later calls return the same one.
        /// </summary>
        public static Shader Find(string name)
        {
            if (name == null)
            {
                return null;
            }

            if (!byName.TryGetValue(name, out Shader shader) || !shader)
            {
                shader = new Shader { name = name };
                byName[name] = shader;
            }

            return shader;
        }
    }
}
