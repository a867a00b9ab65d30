/*
 * Network message holding a client time and a server time as two floats. Deserialize reads them in
 * the same order Serialize writes them, client time first.
 */
using UnityEngine.Networking;

namespace Core.Network.UnityNetworkMessages
{
    public class OnTimeSynchMessage : MessageBase
    {
        public float ClientTime;
        public float ServerTime;
        
        public OnTimeSynchMessage() {}
        
        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(ClientTime);
            writer.Write(ServerTime);
        }

        public override void Deserialize(NetworkReader reader)
        {
            ClientTime = reader.ReadSingle();
            ServerTime = reader.ReadSingle();
        }
    }
}
