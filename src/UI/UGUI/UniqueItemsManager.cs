using System.Linq;
using Core;
using Core.GameLogic.Aspects.Configs;
using SolleTia.BackEnd;
using SolleTia.BackEnd.Inventory;

namespace UI.UGUI
{
    /// <summary>
    /// A hero's unique guns and abilities: those that its config's equipment aspect lists as the
    /// ones it is equipped from. Such an item belongs to that hero only.
    /// </summary>
    public static class UniqueItemsManager
    {
        private static UserEquipmentAspectConfig EquipmentConfig(string characterId)
        {
            if (string.IsNullOrEmpty(characterId))
                return null;
            var characterConfig = SharedSingletons.ConfigsContainer.GetConfig<GameObjectConfig>(characterId);
            return characterConfig?.GetAspectConfigsByType<UserEquipmentAspectConfig>().FirstOrDefault();
        }

        public static string[] UniqueGuns(string characterId)
        {
            var guns = EquipmentConfig(characterId)?.AvaileableGunsConfigs;
            return guns == null ? new string[0] : guns.Where(gun => gun != null).Select(gun => gun.PlayFabId).ToArray();
        }

        public static string[] UniqueAbilities(string characterId)
        {
            var skills = EquipmentConfig(characterId)?.AvaileableSkillsConfigs;
            return skills == null ? new string[0] : skills.Where(skill => skill != null).Select(skill => skill.PlayFabId).ToArray();
        }

        private static bool IsUniqueItemOf(string characterId, string itemId)
        {
            return UniqueGuns(characterId).Contains(itemId) || UniqueAbilities(characterId).Contains(itemId);
        }

        /// <summary>The hero whose unique item this is, or null for a common item.</summary>
        public static string GetCharacterIdByUniqueItem(string itemId)
        {
            if (string.IsNullOrEmpty(itemId))
                return null;
            return PlayFabCharacterCtrl.CharactersInfo.Select(character => character.id)
                .FirstOrDefault(characterId => IsUniqueItemOf(characterId, itemId));
        }

        public static bool IsUniqueItem(string itemId)
        {
            return GetCharacterIdByUniqueItem(itemId) != null;
        }

        public static bool IsUniqueItemForCurrentCharacter(string itemId)
        {
            return !string.IsNullOrEmpty(itemId) && IsUniqueItemOf(EquipmentManager.SelectedCharacterId, itemId);
        }

        /// <summary>
        /// The player's own gun of the hero's first unique gun that they hold; an empty gun (no
        /// ItemId) when they hold none.
        /// </summary>
        public static PlayFabGunData GetUniqueGunForCharacter(string characterId)
        {
            foreach (var gunId in UniqueGuns(characterId))
            {
                if (PlayFabInventoryGuns.ContainsPrototype(gunId))
                    return PlayFabInventoryGuns.GetGunModelByPrototype(gunId);
            }
            return default(PlayFabGunData);
        }
    }
}
