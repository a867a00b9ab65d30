/*
 * Network message whose only field is a ServerData value, with no Serialize or Deserialize
 * override of its own.
 */
using UnityEngine.Networking;

namespace Core.Network.UnityNetworkMessages
{
    public class ServerDataMessage : MessageBase
    {
        public ServerData ServerData;
    }
}
