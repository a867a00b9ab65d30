// Stand-in for Unity's social API (UnityEngine.SocialPlatforms): a social platform and its local user.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
    }

    public interface ILocalUser
    {
        bool authenticated { get; }

        /// <summary>The platform's id of the signed-in user; null while nobody is signed in.</summary>
        string id { get; }

        void Authenticate(Action<bool> callback);

        void Authenticate(Action<bool, string> callback);
    }

    /// <summary>The platform active by default: there is no account on this machine, so sign-in is refused on the next frame.</summary>
    internal class LocalPlatform : ISocialPlatform, ILocalUser
    {
        internal const string NoAccount = "No account on this machine.";

        public ILocalUser localUser
        {
            get { return this; }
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
            EngineLoop.NextFrame(() => callback(false));
        }

        public void Authenticate(Action<bool, string> callback)
        {
            EngineLoop.NextFrame(() => callback(false, NoAccount));
        }
    }
}
