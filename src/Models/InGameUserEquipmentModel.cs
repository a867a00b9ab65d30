/*
 * Moves a character's match equipment through a NetworkWriter and NetworkReader. The constructor
 * fills every property through Deserialize, and Serialize writes them in the same order, so the
 * two methods must change together. Guns and consumables serialize themselves, while the four
 * config lists go through WriteConfigs and ReadConfigs, which turn each config into its number in
 * the shared ConfigsContainer and back.
 */
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using Core;
using UnityEngine.Networking;

namespace Models
{
    /// <summary>
    /// What a character takes into a match: guns, abilities, towers, reinforcements, consumables
    /// and clothes. Configs go over the wire as their config numbers.
    /// </summary>
    public class InGameUserEquipmentModel
    {
        public InGameGunModel[] Guns { get; private set; }
        public SkillConfig[] Abilities { get; private set; }
        public GameObjectConfig[] Towers { get; private set; }
        public GameObjectConfig[] Reinforcements { get; private set; }
        public InGameConsumableModel[] Consumables { get; private set; }
        public ClothesConfig[] Clothes { get; private set; }

        public InGameUserEquipmentModel(NetworkReader reader)
        {
            Deserialize(reader);
        }

        /// <summary>
        /// Each list is a byte count and then its items, in the order of the properties.
        /// </summary>
        public void Serialize(NetworkWriter writer)
        {
            // The count is cast to a byte, so each list must hold at most 255 items; 256 guns
            // would write a count of 0.
            writer.Write((byte) Guns.Length);
            foreach (var gun in Guns)
            {
                gun.Serialize(writer);
            }

            WriteConfigs(writer, Abilities);
            WriteConfigs(writer, Towers);
            WriteConfigs(writer, Reinforcements);

            writer.Write((byte) Consumables.Length);
            foreach (var consumable in Consumables)
            {
                consumable.Serialize(writer);
            }

            WriteConfigs(writer, Clothes);
        }

        public void Deserialize(NetworkReader reader)
        {
            // The array length comes straight from the count byte, so a count of 0 gives an empty
            // array and no gun is read.
            Guns = new InGameGunModel[reader.ReadByte()];
            for (var i = 0; i < Guns.Length; i++)
            {
                Guns[i] = new InGameGunModel(reader);
            }

            // These lists are read in the order Serialize wrote them, so swapping two of these
            // lines would make every later value be read from the wrong bytes.
            Abilities = ReadConfigs<SkillConfig>(reader);
            Towers = ReadConfigs<GameObjectConfig>(reader);
            Reinforcements = ReadConfigs<GameObjectConfig>(reader);

            Consumables = new InGameConsumableModel[reader.ReadByte()];
            for (var i = 0; i < Consumables.Length; i++)
            {
                Consumables[i] = new InGameConsumableModel(reader);
            }

            Clothes = ReadConfigs<ClothesConfig>(reader);
        }

        private static void WriteConfigs<TConfig>(NetworkWriter writer, TConfig[] configs) where TConfig : UnionConfig
        {
            writer.Write((byte) configs.Length);
            foreach (var config in configs)
            {
                // ReadConfigs reads each number back with ReadInt16, so the two sides stay in step
                // only while this writes a 16-bit value.
                writer.Write(SharedSingletons.ConfigsContainer.GetConfigNumber(config));
            }
        }

        private static TConfig[] ReadConfigs<TConfig>(NetworkReader reader) where TConfig : UnionConfig
        {
            var configs = new TConfig[reader.ReadByte()];
            for (var i = 0; i < configs.Length; i++)
            {
                configs[i] = SharedSingletons.ConfigsContainer.GetConfig<TConfig>(reader.ReadInt16());
            }

            return configs;
        }
    }
}
