/*
 * Identifies a consumable by its item id and sends it over the network as a config number instead
 * of the id string.
 */
using Core.GameLogic.Configures;
using static Core.SharedSingletons;
using UnityEngine.Networking;

namespace Models
{
    public class InGameConsumableModel
    {
        public string ItemId { get; private set; }

        public InGameConsumableModel(NetworkReader reader)
        {
            Deserialize(reader);
        }

        public void Serialize(NetworkWriter writer)
        {
            writer.Write(ConfigsContainer.GetConfigNumber(ItemId));
        }

        public void Deserialize(NetworkReader reader)
        {
            // Reads the number as Int16 and takes the id from the matching skill consumable
            // config.
            var skillConfig = ConfigsContainer.GetConfig<SkillConsumableConfig>(reader.ReadInt16());
            ItemId = skillConfig.PlayFabId;
        }
    }
}
