using System;
using UI.UGUI;
using UnityEngine;

/// <summary>
/// The player's game settings on this device, kept in PlayerPrefs per signed-in player: setting
/// currentUserId loads that player's values (defaults where none were saved), SaveSettings writes
/// them back.
/// </summary>
public static class SettingsCtrl
{
    public enum LocalizationLanguage
    {
        ENGLISH,
        RUSSIAN
    }

    /// <summary>
    /// Which flavour of the game this is, chosen when it is built (RUSSIAN_BUILD, DEV_BUILD).
    /// </summary>
    public enum BuildConfiguration
    {
        Release,
        Debug,
        dev,
        RussianBuild
    }

    private const string KEY_SHADOW = "settings_shadow";
    private const string KEY_FOG = "settings_fog";
    private const string KEY_AUTO_AIM = "settings_autoaim";
    private const string KEY_LOCATION_DETAILS = "settings_location_details";
    private const string KEY_WEAPON_RANGE = "settings_weapon_range";
    private const string KEY_DAMAGE_TEXT = "settings_damage_text";
    private const string KEY_GRAPHIC_QUALITY = "settings_graphic_quality";

    public static bool shadowEnabled = true;
    public static bool fogEnabled = true;
    public static bool autoAimingEnabled = true;
    public static bool locationDetailsEnabled = true;
    public static bool showWeaponRange = true;
    public static bool showDamageText = true;
    public static int graphicQuality = QualitySettings.GetQualityLevel();

    private static string userId;

    public static string currentUserId
    {
        get { return userId; }
        set
        {
            userId = value;
            LoadSettings();
        }
    }

    private static string Key(string name)
    {
        return (userId ?? "") + "_" + name;
    }

    private static bool GetBool(string name, bool defaultValue)
    {
        return PlayerPrefs.GetInt(Key(name), defaultValue ? 1 : 0) != 0;
    }

    private static void SetBool(string name, bool value)
    {
        PlayerPrefs.SetInt(Key(name), value ? 1 : 0);
    }

    private static void LoadSettings()
    {
        shadowEnabled = GetBool(KEY_SHADOW, true);
        fogEnabled = GetBool(KEY_FOG, true);
        autoAimingEnabled = GetBool(KEY_AUTO_AIM, true);
        locationDetailsEnabled = GetBool(KEY_LOCATION_DETAILS, true);
        showWeaponRange = GetBool(KEY_WEAPON_RANGE, true);
        showDamageText = GetBool(KEY_DAMAGE_TEXT, true);
        graphicQuality = PlayerPrefs.GetInt(Key(KEY_GRAPHIC_QUALITY), QualitySettings.GetQualityLevel());
    }

    public static void SaveSettings()
    {
        SetBool(KEY_SHADOW, shadowEnabled);
        SetBool(KEY_FOG, fogEnabled);
        SetBool(KEY_AUTO_AIM, autoAimingEnabled);
        SetBool(KEY_LOCATION_DETAILS, locationDetailsEnabled);
        SetBool(KEY_WEAPON_RANGE, showWeaponRange);
        SetBool(KEY_DAMAGE_TEXT, showDamageText);
        PlayerPrefs.SetInt(Key(KEY_GRAPHIC_QUALITY), graphicQuality);
        PlayerPrefs.Save();
    }

    /// <summary>The language that the localization uses now; English when it is none of ours.</summary>
    public static LocalizationLanguage GetCurrentLocalizationLanguage()
    {
        LocalizationLanguage language;
        return Enum.TryParse(Localization.language, true, out language) ? language : LocalizationLanguage.ENGLISH;
    }

    /// <summary>The culture name of the current language, e.g. "ru-RU", for dates and numbers.</summary>
    public static string GetLocaleNameFromCurrentSettings()
    {
        switch (GetCurrentLocalizationLanguage())
        {
            case LocalizationLanguage.RUSSIAN:
                return "ru-RU";
            default:
                return "en-US";
        }
    }

    public static BuildConfiguration CurrentBuildConfiguration()
    {
#if RUSSIAN_BUILD
        return BuildConfiguration.RussianBuild;
#elif DEV_BUILD
        return BuildConfiguration.dev;
#else
        return UnityEngine.Debug.isDebugBuild ? BuildConfiguration.Debug : BuildConfiguration.Release;
#endif
    }
}
