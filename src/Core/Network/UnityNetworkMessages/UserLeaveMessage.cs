/*
 * Network message carrying only the leaving user's PlayFab id; SetServer sends it before
 * disconnecting from a server.
 */
using UnityEngine.Networking;

namespace Core.Network.UnityNetworkMessages
{
    public class UserLeaveMessage : MessageBase
    {
        public string PlayFabId;       //PlayFab ID

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(PlayFabId);
        }

        public override void Deserialize(NetworkReader reader)
        {
            PlayFabId = reader.ReadString();
        }
    }
}
