/*
 * Network message carrying why the server removed the user. The byte-backed reason is written and
 * read as an Int32, so both sides must use that width.
 */
using System;
using UnityEngine.Networking;

namespace Core.Network.UnityNetworkMessages
{
    
    public class UserKickedMessage : MessageBase
    {
        public KickReason Reason;
        
        [Serializable]
        public enum KickReason : byte
        {
            Unknown = 0,
            WrongUserDataMessage = 20,
            UserRequest = 30,
            ValidationIsFailed = 40
        }
        public override void Serialize(NetworkWriter writer)
        {
            writer.Write((int)Reason);
        }

        public override void Deserialize(NetworkReader reader)
        {
            Reason = (KickReason)reader.ReadInt32();
        }
    }
}
