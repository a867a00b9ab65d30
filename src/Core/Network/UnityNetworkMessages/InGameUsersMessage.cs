/*
 * Network message carrying the match's users as a count followed by each InGameUser, which reads
 * and writes its own fields.
 */
using Core.GameLogic.Data;
using UnityEngine.Networking;

namespace Core.Network.UnityNetworkMessages
{
    public class InGameUsersMessage : MessageBase
    {
        public InGameUser[] Users;
        
        public override void Deserialize(NetworkReader reader)
        {
            var count = reader.ReadInt32();
            // Checked before allocating, so a negative or oversized count throws instead of
            // creating a huge array. For example, a count of 500 with 40 bytes left is rejected.
            if (count < 0 || count > (long)reader.Length - reader.Position)
                throw new System.IndexOutOfRangeException($"InGameUsersMessage: invalid users count {count}");
            Users = new InGameUser[count];
            for (var i = 0; i < count; i++)
            {
                Users[i] = new InGameUser(reader);
            }
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(Users.Length);
            foreach(var inGameUser in Users)
                inGameUser.Serialize(writer, false);
        }

        public string GetDebugString()
        {
            return $"Users.Count: {Users?.Length}";
        }
    }
}
