// Stand-in for an Android runtime-permissions plugin (AndroidPermissions): there is no Android here, so nothing is withheld and every permission counts as granted.
using System;

namespace AndroidPermissions
{
    public static class AndroidPermissionsHelper
    {
        public static bool CheckPermissions(string permission)
        {
            return true;
        }

        public static void RequestPermissions(string permission, Action<bool> callback)
        {
            UnityEngine.EngineLoop.NextFrame(() => callback(true));
        }
    }
}
