using GooglePlayGames;
using UnityEngine;

namespace SolleTia.BackEnd
{
    /// <summary>
    /// Google Play Games support on Android. Activate makes Play Games the social platform before a
    /// Google sign-in or account link; Break signs out of it on logout. Other platforms keep the
    /// engine's own social platform.
    /// </summary>
    public static class AndroidSupport
    {
        private static bool active;

        public static void Activate()
        {
            if (active || Application.platform != RuntimePlatform.Android)
            {
                return;
            }
            PlayGamesPlatform.Activate();
            active = true;
        }

        public static void Break()
        {
            if (!active)
            {
                return;
            }
            PlayGamesPlatform.Instance.SignOut();
            active = false;
        }
    }
}
