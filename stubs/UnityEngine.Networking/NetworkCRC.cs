// Stand-in for UNet's NetworkCRC (UnityEngine.Networking): the table of network script names and their channel counts.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class NetworkCRC
    {
        internal static readonly Dictionary<string, int> scripts = new Dictionary<string, int>();

        public static void RegisterBehaviour(string name, int channel)
        {
            scripts[name] = channel;
        }
    }
}
