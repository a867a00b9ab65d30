using System.Collections.Generic;
using UnityEngine.Networking;

namespace Models
{
    /// <summary>
    /// A user's upgrade levels: for each weapon upgrade key (the gun id plus "_upgrade") its level.
    /// </summary>
    public class InGameCharacterUpgradesModel
    {
        public Dictionary<string, int> Weapons { get; } = new Dictionary<string, int>();

        public InGameCharacterUpgradesModel()
        {
        }

        public InGameCharacterUpgradesModel(NetworkReader reader)
        {
            Deserialize(reader);
        }

        /// <summary>
        /// A byte count, then each key and its level as a short.
        /// </summary>
        public void Serialize(NetworkWriter writer)
        {
            writer.Write((byte) Weapons.Count);
            foreach (var weapon in Weapons)
            {
                writer.Write(weapon.Key);
                writer.Write((short) weapon.Value);
            }
        }

        public void Deserialize(NetworkReader reader)
        {
            Weapons.Clear();
            var count = reader.ReadByte();
            for (var i = 0; i < count; i++)
            {
                var key = reader.ReadString();
                Weapons[key] = reader.ReadInt16();
            }
        }
    }
}
