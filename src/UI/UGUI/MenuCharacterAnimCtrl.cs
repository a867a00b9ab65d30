using System.Linq;
using Core;
using Core.GameLogic.Aspects.Configs;
using Core.Visuals;
using UnityEngine;

namespace UI.UGUI
{
    /// <summary>
    /// The character model of a lobby preview camera. UpdateLobbyPlayerModel rebuilds the model
    /// for an equipment (character, clothes, weapon) in the team's colours; the model of the local
    /// player is shown in Automatic mode, others' in Manual mode.
    /// </summary>
    public class MenuCharacterAnimCtrl : MonoBehaviour
    {
        public enum Mode
        {
            Automatic,
            Manual
        }

        private Transform model;
        private string shownPlayfabId;
        private string shownCharacterId;
        private string shownWeaponId;
        private string[] shownClothes = new string[0];

        public Mode CurrentMode { get; private set; }

        /// <summary>
        /// The model already shows this player's character with these clothes and weapon.
        /// </summary>
        public bool EqualToCurrentVisual(Equipment equipment, string playfabId, string characterId, string weaponId)
        {
            if (model == null || equipment == null)
            {
                return false;
            }
            var clothes = equipment.clothes ?? new string[0];
            return shownPlayfabId == playfabId &&
                   shownCharacterId == equipment.characterId &&
                   (string.IsNullOrEmpty(characterId) || characterId == shownCharacterId) &&
                   shownWeaponId == weaponId &&
                   shownClothes.SequenceEqual(clothes);
        }

        public void UpdateLobbyPlayerModel(Mode mode, Equipment equipment, Team team, string playfabId, string weaponId)
        {
            CurrentMode = mode;
            if (model != null)
            {
                Destroy(model.gameObject);
                model = null;
            }
            if (equipment == null || string.IsNullOrEmpty(equipment.characterId))
            {
                return;
            }

            var clothes = equipment.clothes ?? new string[0];
            var clothesConfigs = clothes
                .Select(clothId => SharedSingletons.ConfigsContainer.GetConfig<ClothesConfig>(clothId))
                .Where(config => config != null)
                .ToArray();
            model = UnitVisualExtensions.CreateModelForMenu(equipment.characterId, transform, clothesConfigs, weaponId);
            if (model != null)
            {
                UnitVisualExtensions.UpdateColor(model, team);
            }

            shownPlayfabId = playfabId;
            shownCharacterId = equipment.characterId;
            shownWeaponId = weaponId;
            shownClothes = clothes.ToArray();
        }
    }
}
