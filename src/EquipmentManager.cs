using System;
using System.Collections.Generic;
using System.Linq;
using ClientMigration.PunishSystem;
using PlayFab;
using PlayFab.ClientModels;
using SolleTia.BackEnd;
using SolleTia.BackEnd.Inventory;

/// <summary>
/// The selected hero's loadout as the menus edit it: reads and writes the loadouts that
/// PlayFabEquipmentCtrl keeps, and tells which heroes lack weapons or a full loadout before a
/// match.
/// </summary>
public static class EquipmentManager
{
    /// <summary>A hero whose loadout is not full, and which part lacks items.</summary>
    public struct CharacterEquipmentMistmatch
    {
        public string CharacterId;
        public EquipedMistmatchElement MistmatchElement;
    }

    public const int FULL_ABILITIES_COUNT = 3;

    public static string CurrentVisualGun { get; set; }

    public static string SelectedCharacterId
    {
        get { return PlayFabEquipmentCtrl.SelectedCharacter; }
        set { PlayFabEquipmentCtrl.SelectedCharacter = value; }
    }

    private static Equipment Current => PlayFabEquipmentCtrl.GetCharacterEquipment(SelectedCharacterId) ?? new Equipment { characterId = SelectedCharacterId };

    public static string[] Towers => Current.towers;
    public static string[] Abilities => Current.abilities;
    /// <summary>The gun instance ids in the slots.</summary>
    public static string[] Guns => Current.guns;
    public static string[] Reinforcement => Current.reinforcement;
    public static string[] Talents => Current.talents;
    public static int[] TalentsLevels => Current.talentsLevels;
    public static string[] ConsumableItems => Current.consumableItems;
    public static string[] Clothes => Current.clothes;
    public static string[] CharacterPerks => Current.CharacterPerks;

    /// <summary>The item ids of the guns in the slots that the player still holds.</summary>
    public static string[] GunClasses => GetAllGunsInSlots().Select(gun => gun.ItemId).ToArray();

    public static List<PlayFabGunData> GetAllGunsInSlots()
    {
        return Guns.Where(PlayFabInventoryGuns.ContainsGun).Select(PlayFabInventoryGuns.GetGun).ToList();
    }

    /// <summary>A new copy of the selected hero's loadout, with its guns' data.</summary>
    public static Equipment GetEquipment()
    {
        var equipment = Current.Clone();
        equipment.specificGuns = GetAllGunsInSlots().ToArray();
        return equipment;
    }

    public static void SetNewEquipments(Equipment equipment)
    {
        PlayFabEquipmentCtrl.SetCharacterEquipment(equipment);
    }

    public static void SetNewClothes(string[] clothes)
    {
        var equipment = Current;
        equipment.clothes = clothes ?? new string[0];
        PlayFabEquipmentCtrl.SetCharacterEquipment(equipment);
    }

    /// <summary>Stores the selected hero's loadout and the selection on the back end.</summary>
    public static void Save(Action<bool> callBack)
    {
        var equipments = new List<Equipment>();
        if (!string.IsNullOrEmpty(SelectedCharacterId))
            equipments.Add(Current);
        PlayFabEquipmentCtrl.SaveEquipments(equipments, callBack);
    }

    /// <summary>Takes the loadouts from user data read with the player's info.</summary>
    public static void UpdateEquip(Dictionary<string, UserDataRecord> userData)
    {
        PlayFabEquipmentCtrl.ReadUserData(userData);
        if (PlayFabBasicLoader.Instance != null)
            PlayFabBasicLoader.Instance.EquipmentResult = true;
    }

    /// <summary>Reads the player's user data and takes the loadouts from it.</summary>
    public static void Load()
    {
        PlayFabClientAPI.GetUserData(new GetUserDataRequest(), result => UpdateEquip(result.Data), error =>
        {
            PlayFabErrorCtrl.onError(error);
            if (PlayFabBasicLoader.Instance != null)
                PlayFabBasicLoader.Instance.EquipmentResult = false;
        });
    }

    /// <summary>Copies each hero's upgrade levels into its loadout as its talents.</summary>
    public static void UpdateTalents()
    {
        var upgrades = PlayFabUpgradeCharacteristicsCtrl.Instance;
        if (upgrades == null)
            return;
        foreach (var equipment in PlayFabEquipmentCtrl.CharactersEquipments.Values)
        {
            if (string.IsNullOrEmpty(equipment.characterId))
                continue;
            var characteristics = upgrades.GetCharacterUpgradeCharacteristics(equipment.characterId).characteristics;
            equipment.talents = characteristics.Keys.ToArray();
            equipment.talentsLevels = characteristics.Values.Select(value => value.GetCurrentLevel()).ToArray();
        }
    }

    public static void OnLogOut()
    {
        PlayFabEquipmentCtrl.OnLogOut();
        CurrentVisualGun = null;
    }

    /// <summary>The hero has at least one gun in its slots that the player holds.</summary>
    public static bool IsCharacterHasEquipment(string characterId)
    {
        var equipment = PlayFabEquipmentCtrl.GetCharacterEquipment(characterId);
        return equipment != null && equipment.guns.Any(PlayFabInventoryGuns.ContainsGun);
    }

    public static string GetAvaileableCharacterWithoutEquipment()
    {
        return PlayFabCharacterCtrl.AvaileableCharacters.FirstOrDefault(characterId => !IsCharacterHasEquipment(characterId));
    }

    public static string GetRotationCharacterWithoutEquipment()
    {
        var rotation = PlayFabHeroRotationCtrl.Instance?.RotationCharacters;
        return rotation?.FirstOrDefault(characterId => !IsCharacterHasEquipment(characterId));
    }

    /// <summary>
    /// What the hero's loadout lacks: abilities below three, else weapon slots (guns, towers and
    /// reinforcements) below four from level 4 on and two before; null when it is full.
    /// </summary>
    public static EquipedMistmatchElement? GetCharacterFullEquipmentMistmatch(string characterId)
    {
        var equipment = PlayFabEquipmentCtrl.GetCharacterEquipment(characterId) ?? new Equipment();
        if (equipment.abilities.Length < FULL_ABILITIES_COUNT)
            return EquipedMistmatchElement.Ability;
        var commonSlots = PlayFabUserInfoCtrl.currentLevel >= 4 ? 4 : 2;
        if (equipment.guns.Length + equipment.towers.Length + equipment.reinforcement.Length < commonSlots)
            return EquipedMistmatchElement.Common;
        return null;
    }

    /// <summary>The first owned or rotation hero whose loadout is not full; no CharacterId when all are.</summary>
    public static CharacterEquipmentMistmatch GetCharacterWithoutFullEquipment()
    {
        var rotation = PlayFabHeroRotationCtrl.Instance?.RotationCharacters ?? new List<string>();
        foreach (var characterId in PlayFabCharacterCtrl.AvaileableCharacters.Concat(rotation))
        {
            var mistmatch = GetCharacterFullEquipmentMistmatch(characterId);
            if (mistmatch.HasValue)
                return new CharacterEquipmentMistmatch { CharacterId = characterId, MistmatchElement = mistmatch.Value };
        }
        return default(CharacterEquipmentMistmatch);
    }
}
