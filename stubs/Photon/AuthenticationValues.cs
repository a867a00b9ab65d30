// Stand-in for Photon Chat (ExitGames.Client.Photon.Chat): the user id and custom authentication values a client connects with.
using System.Collections.Generic;

namespace ExitGames.Client.Photon.Chat
{
    public enum CustomAuthenticationType
    {
        Custom,
        None
    }

    public class AuthenticationValues
    {
        internal readonly string UserId;
        internal readonly Dictionary<string, string> Parameters = new Dictionary<string, string>();

        public AuthenticationValues(string userId)
        {
            UserId = userId;
        }

        public CustomAuthenticationType AuthType { get; set; } = CustomAuthenticationType.None;

        public void AddAuthParameter(string key, string value)
        {
            Parameters[key] = value;
        }
    }
}
