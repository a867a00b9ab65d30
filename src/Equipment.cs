using System;
using System.Linq;
using PlayFab.Json;
using SolleTia.BackEnd.Inventory;

/// <summary>
/// One hero's loadout: the hero, what sits in its slots (towers, abilities, gun instance ids,
/// reinforcements, consumables, perks), its clothes and its upgrade levels (talents). The gun
/// instances' data travel as specificGuns; gunIdForSkins chooses the gun the lobby model holds.
/// Arrays are never null in a made loadout.
/// </summary>
public class Equipment
{
    public string characterId;
    public string[] towers = new string[0];
    public string[] abilities = new string[0];
    public string[] guns = new string[0];
    public string[] reinforcement = new string[0];
    public string[] talents = new string[0];
    public int[] talentsLevels = new int[0];
    public string[] consumableItems = new string[0];
    public string[] clothes = new string[0];
    public string[] CharacterPerks = new string[0];
    public PlayFabGunData[] specificGuns = new PlayFabGunData[0];
    public string gunIdForSkins;

    public static Equipment Empty => new Equipment();

    public Equipment()
    {
    }

    public Equipment(string characterId, string[] towers, string[] abilities, string[] guns, string[] reinforcement,
        string[] talents, int[] talentsLevels, string[] consumableItems, string[] clothes, string[] characterPerks)
    {
        this.characterId = characterId;
        this.towers = towers ?? new string[0];
        this.abilities = abilities ?? new string[0];
        this.guns = guns ?? new string[0];
        this.reinforcement = reinforcement ?? new string[0];
        this.talents = talents ?? new string[0];
        this.talentsLevels = talentsLevels ?? new int[0];
        this.consumableItems = consumableItems ?? new string[0];
        this.clothes = clothes ?? new string[0];
        CharacterPerks = characterPerks ?? new string[0];
    }

    /// <summary>Reads what Serialize wrote; the hero's id only when withCharacterId.</summary>
    public Equipment(JsonObject json, bool withCharacterId)
    {
        if (json == null)
            return;
        if (withCharacterId)
            characterId = json.ContainsKey("characterId") ? json["characterId"] as string : null;
        towers = ReadStrings(json, "towers");
        abilities = ReadStrings(json, "abilities");
        guns = ReadStrings(json, "guns");
        reinforcement = ReadStrings(json, "reinforcement");
        talents = ReadStrings(json, "talents");
        talentsLevels = ReadStrings(json, "talentsLevels").Select(int.Parse).ToArray();
        consumableItems = ReadStrings(json, "consumableItems");
        clothes = ReadStrings(json, "clothes");
        CharacterPerks = ReadStrings(json, "CharacterPerks");
    }

    private static string[] ReadStrings(JsonObject json, string key)
    {
        if (!json.ContainsKey(key) || !(json[key] is JsonArray array))
            return new string[0];
        return array.Select(value => Convert.ToString(value)).ToArray();
    }

    /// <summary>The loadout as a JSON object, without the guns' data; the hero's id only when withCharacterId.</summary>
    public JsonObject Serialize(bool withCharacterId)
    {
        var json = new JsonObject();
        if (withCharacterId)
            json["characterId"] = characterId;
        json["towers"] = towers;
        json["abilities"] = abilities;
        json["guns"] = guns;
        json["reinforcement"] = reinforcement;
        json["talents"] = talents;
        json["talentsLevels"] = talentsLevels;
        json["consumableItems"] = consumableItems;
        json["clothes"] = clothes;
        json["CharacterPerks"] = CharacterPerks;
        return json;
    }

    public Equipment Clone()
    {
        var copy = new Equipment(characterId, (string[])towers.Clone(), (string[])abilities.Clone(), (string[])guns.Clone(),
            (string[])reinforcement.Clone(), (string[])talents.Clone(), (int[])talentsLevels.Clone(),
            (string[])consumableItems.Clone(), (string[])clothes.Clone(), (string[])CharacterPerks.Clone());
        copy.specificGuns = (PlayFabGunData[])specificGuns.Clone();
        copy.gunIdForSkins = gunIdForSkins;
        return copy;
    }
}
