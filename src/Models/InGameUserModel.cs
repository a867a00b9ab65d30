using System.Collections.Generic;
using Core.GameLogic.Aspects.Configs;
using Core;
using UnityEngine.Networking;

namespace Models
{
    /// <summary>
    /// A user as the match knows it: name, the characters brought to the match with their
    /// equipment, the selected one, and the upgrades.
    /// </summary>
    public class InGameUserModel
    {
        public string UserName { get; private set; }

        /// <summary>
        /// The user's rank as the rank badge encodes it (rank * 1000 + stars).
        /// </summary>
        public int PlayerRank { get; private set; }

        public Dictionary<GameObjectConfig, InGameCharacterModel> InGameCharacters { get; } =
            new Dictionary<GameObjectConfig, InGameCharacterModel>();

        public GameObjectConfig SelectedCharacter { get; private set; }

        public InGameCharacterUpgradesModel UserUpgrades { get; private set; } = new InGameCharacterUpgradesModel();

        public InGameUserModel(NetworkReader reader)
        {
            Deserialize(reader);
        }

        /// <summary>
        /// The selected character's equipment; null when it has none.
        /// </summary>
        public InGameUserEquipmentModel GetCurrentEquipment()
        {
            if (SelectedCharacter == null)
                return null;

            return InGameCharacters.TryGetValue(SelectedCharacter, out var character) ? character.PlayerEquipment : null;
        }

        public void UpdateSelectedCharacter(GameObjectConfig selectedCharacter)
        {
            SelectedCharacter = selectedCharacter;
        }

        /// <summary>
        /// Name, rank, selected character number, the characters (only the selected one when asked),
        /// then the upgrades; Deserialize reads the same order.
        /// </summary>
        public void Serialize(NetworkWriter writer, bool onlySelectedCharacter = false)
        {
            writer.Write(UserName ?? string.Empty);
            writer.Write(PlayerRank);
            writer.Write(SharedSingletons.ConfigsContainer.GetConfigNumber(SelectedCharacter));

            var characters = new List<InGameCharacterModel>();
            foreach (var character in InGameCharacters)
            {
                if (!onlySelectedCharacter || character.Key == SelectedCharacter)
                {
                    characters.Add(character.Value);
                }
            }

            writer.Write((byte) characters.Count);
            foreach (var character in characters)
            {
                character.Serialize(writer);
            }

            UserUpgrades.Serialize(writer);
        }

        public void Deserialize(NetworkReader reader)
        {
            UserName = reader.ReadString();
            PlayerRank = reader.ReadInt32();
            SelectedCharacter = SharedSingletons.ConfigsContainer.GetConfig<GameObjectConfig>(reader.ReadInt16());

            InGameCharacters.Clear();
            var charactersCount = reader.ReadByte();
            for (var i = 0; i < charactersCount; i++)
            {
                var character = new InGameCharacterModel(reader);
                InGameCharacters[character.CharacterConfig] = character;
            }

            UserUpgrades = new InGameCharacterUpgradesModel(reader);
        }
    }
}
