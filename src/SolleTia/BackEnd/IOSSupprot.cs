using UnityEngine;

namespace SolleTia.BackEnd
{
    /// <summary>
    /// Game Center support on iOS. GetToken signs the local user in to Game Center and keeps its
    /// player id as Token, which the back end signs in or links with; Break forgets it on logout.
    /// </summary>
    public static class IOSSupprot
    {
        public static string Token { get; private set; }

        public static void GetToken(PlayFabCtrl.CallBackWithError callBack)
        {
            if (Application.platform != RuntimePlatform.IPhonePlayer)
            {
                callBack(false, "Game Center work only on IOS!");
                return;
            }

            Social.localUser.Authenticate((success, message) =>
            {
                if (!success)
                {
                    Token = null;
                    callBack(false, message);
                    return;
                }
                Token = Social.localUser.id;
                callBack(true);
            });
        }

        public static void Break()
        {
            Token = null;
        }
    }
}
