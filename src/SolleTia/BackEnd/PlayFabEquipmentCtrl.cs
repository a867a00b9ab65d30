/*
 * Keeps a static in-memory copy of the heroes' loadouts and the selected hero in step with public
 * user data. ReadUserData fills the copy from a fetched record set, SaveEquipments writes the
 * given loadouts into it before sending them, and OnLogOut empties it; all members share the same
 * static dictionary and field.
 */
using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;

namespace SolleTia.BackEnd
{
    /// <summary>
    /// The heroes' loadouts as the back end keeps them in public user data: the selected hero under
    /// "SelectedCharacter" and each hero's loadout under "&lt;characterId&gt;-equip".
    /// onUpdateEquipment is raised once loadouts were read or saved, OnUpdateCharacter when another
    /// hero is selected.
    /// </summary>
    public static class PlayFabEquipmentCtrl
    {
        public const string SELECTED_CHARACTER_KEY = "SelectedCharacter";
        public const string EQUIPMENT_KEY_SUFFIX = "-equip";

        public static Action onUpdateEquipment;
        public static Action OnUpdateCharacter;

        /// <summary>Loadouts by their user data key, "&lt;characterId&gt;-equip".</summary>
        public static Dictionary<string, Equipment> CharactersEquipments { get; } = new Dictionary<string, Equipment>();

        private static string selectedCharacter;

        public static string SelectedCharacter
        {
            get { return selectedCharacter; }
            // Only a real change raises OnUpdateCharacter, so setting the same id again is quiet.
            set
            {
                if (selectedCharacter == value)
                    return;
                selectedCharacter = value;
                OnUpdateCharacter?.Invoke();
            }
        }

        public static string EquipmentKey(string characterId)
        {
            return characterId + EQUIPMENT_KEY_SUFFIX;
        }

        public static Equipment GetCharacterEquipment(string characterId)
        {
            Equipment equipment;
            // A null id returns null instead of looking up the bare "-equip" key.
            return characterId != null && CharactersEquipments.TryGetValue(EquipmentKey(characterId), out equipment) ? equipment : null;
        }

        public static void SetCharacterEquipment(Equipment equipment)
        {
            // A loadout with no character id is not cached.
            if (!string.IsNullOrEmpty(equipment?.characterId))
                CharactersEquipments[EquipmentKey(equipment.characterId)] = equipment;
        }

        /// <summary>Takes the selected hero and the loadouts from the player's user data.</summary>
        public static void ReadUserData(Dictionary<string, UserDataRecord> userData)
        {
            if (userData == null)
                return;
            foreach (var record in userData)
            {
                if (record.Key == SELECTED_CHARACTER_KEY)
                {
                    // Goes through the property, so reading in a different hero raises
                    // OnUpdateCharacter.
                    SelectedCharacter = record.Value.Value;
                }
                else if (record.Key.EndsWith(EQUIPMENT_KEY_SUFFIX) && !string.IsNullOrEmpty(record.Value.Value))
                {
                    var equipment = new Equipment(JsonWrapper.DeserializeObject<JsonObject>(record.Value.Value), true);
                    // A loadout whose JSON lacks the id takes it from the key: "hero1-equip" gives
                    // "hero1".
                    if (string.IsNullOrEmpty(equipment.characterId))
                        equipment.characterId = record.Key.Substring(0, record.Key.Length - EQUIPMENT_KEY_SUFFIX.Length);
                    // Entries are only added or replaced; cached loadouts missing from this data
                    // stay.
                    CharactersEquipments[record.Key] = equipment;
                }
            }
            // Raised even when no loadout was found, but not for null data.
            onUpdateEquipment?.Invoke();
        }

        /// <summary>Stores the loadouts given, with the selected hero, in one request.</summary>
        public static void SaveEquipments(IEnumerable<Equipment> equipments, Action<bool> callBack)
        {
            var data = new Dictionary<string, string>();
            foreach (var equipment in equipments)
            {
                // The cache changes before the request is sent, so a failed save leaves it holding
                // loadouts the back end never stored.
                SetCharacterEquipment(equipment);
                data[EquipmentKey(equipment.characterId)] = JsonWrapper.SerializeObject(equipment.Serialize(true));
            }
            // When a hero is selected, it is sent along with every save.
            if (!string.IsNullOrEmpty(SelectedCharacter))
                data[SELECTED_CHARACTER_KEY] = SelectedCharacter;

            var request = new UpdateUserDataRequest { Data = data, Permission = UserDataPermission.Public };
            PlayFabClientAPI.UpdateUserData(request, result =>
            {
                // Raised only on success; a failure is logged and reported to the callback as
                // false.
                onUpdateEquipment?.Invoke();
                callBack?.Invoke(true);
            }, error =>
            {
                PlayFabErrorCtrl.onError(error);
                callBack?.Invoke(false);
            });
        }

        public static void SaveGroupOfEquipment(List<Equipment> equipments, Action callBack)
        {
            // The success flag is dropped, so callBack runs after a failed save as well.
            SaveEquipments(equipments, result => callBack?.Invoke());
        }

        public static void OnLogOut()
        {
            // Writes the field directly, so logging out raises neither event.
            CharactersEquipments.Clear();
            selectedCharacter = null;
        }
    }
}
