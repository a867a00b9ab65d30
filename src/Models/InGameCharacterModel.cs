/*
 * Holds a character's config and equipment and carries both over the network, writing the config's
 * container number and then the equipment, and reading them back in that same order.
 */
using System;
using Core.GameLogic.Aspects.Configs;
using Core;
using UnityEngine;
using UnityEngine.Networking;

namespace Models
{
    [Serializable]
    public class InGameCharacterModel
    {
        [SerializeField] public GameObjectConfig CharacterConfig;

        public InGameUserEquipmentModel PlayerEquipment { get; private set; }

        public InGameCharacterModel(NetworkReader reader)
        {
            Deserialize(reader);
        }

        public void Serialize(NetworkWriter writer)
        {
            writer.Write(SharedSingletons.ConfigsContainer.GetConfigNumber(CharacterConfig));
            PlayerEquipment.Serialize(writer);
        }

        public void Deserialize(NetworkReader reader)
        {
            // Reads the number as Int16 and maps it back to a config through the same shared
            // container that numbered it on write.
            CharacterConfig = SharedSingletons.ConfigsContainer.GetConfig<GameObjectConfig>(reader.ReadInt16());
            PlayerEquipment = new InGameUserEquipmentModel(reader);
        }
    }
}
