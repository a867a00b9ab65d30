// Stand-in for the game's server code on PlayFab (its cloud-script functions), which is not here:
// plain handlers, one file per area, doing the server's plain work on the in-memory back end.
using System;
using System.Linq;
using System.Reflection;

namespace PlayFab.CloudScript
{
    public static class Functions
    {
        /// <summary>Registers every area's handlers: each area is a static class of this namespace with a Register method.</summary>
        public static void Register()
        {
            foreach (Type area in typeof(Functions).Assembly.GetTypes().Where(t => !t.IsNested && t.Namespace == typeof(Functions).Namespace && t != typeof(Functions)))
            {
                area.GetMethod("Register", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(null, null);
            }
        }
    }
}
