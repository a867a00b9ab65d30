// Stand-in for Photon Chat (ExitGames.Client.Photon.Chat): a subscribed channel, keeping the messages delivered on it.
using System.Collections.Generic;

namespace ExitGames.Client.Photon.Chat
{
    public class ChatChannel
    {
        internal readonly List<string> Senders = new List<string>();
        internal readonly List<object> Messages = new List<object>();

        internal ChatChannel()
        {
        }

        public int MessageCount
        {
            get { return Messages.Count; }
        }

        internal void Add(string[] senders, object[] messages)
        {
            Senders.AddRange(senders);
            Messages.AddRange(messages);
        }
    }
}
