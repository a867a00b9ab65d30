// Stand-in for Google Play Games (GooglePlayGames): the Play Games social platform. There is no Google account on this machine: sign-in is refused, so no server auth code is ever issued.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform instance;
        private readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

        private PlayGamesPlatform()
        {
        }

        public static PlayGamesPlatform Instance
        {
            get { return instance ?? (instance = new PlayGamesPlatform()); }
        }

        /// <summary>Makes Play Games the active platform behind UnityEngine.Social.</summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser
        {
            get { return user; }
        }

        /// <summary>The code the back end verifies the Google account with; null, as nobody is ever signed in here.</summary>
        public string GetServerAuthCode()
        {
            return null;
        }

        public void SignOut()
        {
            // Sign-in is always refused here, so there is never a session to end.
        }
    }

    public class PlayGamesLocalUser : ILocalUser
    {
        internal const string NoAccount = "No Google account on this machine.";

        internal PlayGamesLocalUser()
        {
        }

        public bool authenticated
        {
            get { return false; }
        }

        public string id
        {
            get { return null; }
        }

        public void Authenticate(Action<bool> callback)
        {
            Authenticate((success, message) => callback(success), false);
        }

        public void Authenticate(Action<bool, string> callback)
        {
            Authenticate(callback, false);
        }

        /// <summary>Signs in (silently: without showing the account picker); refused on the next frame, as there is no account to sign in with.</summary>
        public void Authenticate(Action<bool, string> callback, bool silent)
        {
            EngineLoop.NextFrame(() => callback(false, NoAccount));
        }
    }
}
