/*
 * Network message carrying one requested pause state, written and read as a single boolean with
 * nothing else.
 */
using UnityEngine.Networking;

namespace Core.Network.UnityNetworkMessages
{
    public class PauseRequestMessage : MessageBase
    {
        public bool PauseValue;
        
        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(PauseValue);
        }

        public override void Deserialize(NetworkReader reader)
        {
            PauseValue = reader.ReadBoolean();
        }
    }
}
