/*
 * Character UI assets and loading-screen choices built from serialized config data.
 * CharactersConfigsContainer finds a character's CharacterUIConfig by exact id match and falls
 * back to defaultConfig. It serves that config's prefabs and derives localization keys from its
 * id. UILoadingScreens picks the first custom entry listing a scene type and otherwise returns the
 * default settings.
 */
using System.Linq;
using UI.UGUI;
using UnityEngine;
using Core.ScenesManagment;

namespace UI.Configs
{
    [CreateAssetMenu(fileName = "UICharacter-", menuName = "Configs/UI/CharacterUIConfig")]
    public class CharacterUIConfig : ScriptableObject
    {
        [SerializeField] private string characterId;
        [SerializeField] private GameObject lobbySpritePrefab;
        [SerializeField] private GameObject ultimateSpritePrefab;
        public string CharacterId => characterId;
        public GameObject LobbySpritePrefab => lobbySpritePrefab;
        public GameObject UltimateSpritePrefab => ultimateSpritePrefab;
    }

    [System.Serializable]
    public class CharactersConfigsContainer
    {
        [SerializeField] private CharacterUIConfig defaultConfig;

        [SerializeField] private CharacterUIConfig[] configs;

        /// <summary>
        /// Localization keys are built from the config's id by lowercasing it and turning each '-'
        /// into '_'.
        /// </summary>
        private const char PLAYFAB_ID_CHAR = '-';
        private const char LOCALIZATION_CHAR = '_';

        public GameObject GetLobbySprite(string characterId)
        {
            return GetConfig(characterId).LobbySpritePrefab;
        }

        public GameObject GetUltimateSprite(string characterId)
        {
            return GetConfig(characterId).UltimateSpritePrefab;
        }

        public string GetNameLocalizationKey(string characterId)
        {
            string key = GetNameKey(characterId);

            // With no usable id, this returns a generic fallback key. Otherwise the derived key
            // itself is the name key.
            return string.IsNullOrEmpty(key)? 
                "finish_board_hero" :
                key;
        }

        public string GetUltimateDescriptionLocalizationKey(string characterId)
        {
            string key = GetNameKey(characterId);

            // Example: the id "Hero-Fire" gives "hero_fire_description_ultimate". An empty id
            // gives the generic key instead.
            return string.IsNullOrEmpty(key) ? 
                "character_upgrade_ultimate" :
                $"{key}_description_ultimate";
        }

        public string GetPassiveDescriptionLocalizationKey(string characterId)
        {
            string key = GetNameKey(characterId);

            return string.IsNullOrEmpty(key) ?
                "character_upgrade_trait" :
                $"{key}_description_traits";
        }

        private CharacterUIConfig GetConfig(string characterId)
        {
            // Matching is exact and case-sensitive, and the first match wins. Any unmatched id
            // falls back to defaultConfig, so an unknown character gets the default's prefabs and
            // keys.
            CharacterUIConfig uiConfig = configs.FirstOrDefault(config =>
                config.CharacterId == characterId);

            return uiConfig ?? defaultConfig;
        }

        private string GetNameKey(string characterId)
        {
            // The id comes from the matched or default config, not from the argument. An unknown
            // id therefore yields the default's key, and an empty id on the default yields null.
            string id =GetConfig(characterId).CharacterId;
            
            if (string.IsNullOrEmpty(id))
                return null;
            
            return id.ToLower().Replace(PLAYFAB_ID_CHAR, LOCALIZATION_CHAR);
        }
    }

    [CreateAssetMenu(fileName = "UIConfigBase", menuName = "Configs/UI/UIConfigBase")]
    public class UIConfigBase : ScriptableObject
    {
        [SerializeField] public UnlockableItemsConfig UnlockableItems;
        [SerializeField] public UILoadingScreens LoadingScreens = new UILoadingScreens();
        [SerializeField] public CharactersConfigsContainer Characters = new CharactersConfigsContainer();
    }

    [System.Serializable]
    public class UILoadingScreens
    {
        public LoadingScreenSettings defaultLoadingScreenSettings;

        public LoadingScreenSettingEntry[] customLoadingScreens = new LoadingScreenSettingEntry[0];

        public LoadingScreenSettings GetLoadingScreenSettings(SceneType sceneType)
        {
            // The first entry listing the scene wins. If that entry's LoadingScreenSettings is
            // null, the ?. and ?? also fall back to the default settings.
            return customLoadingScreens.FirstOrDefault(loadingScreenSettingEntry => loadingScreenSettingEntry.IsSuitableForScene(sceneType))?.LoadingScreenSettings ?? this.defaultLoadingScreenSettings;
        }
    }

    [System.Serializable]
    public class LoadingScreenSettingEntry
    {
        public LoadingScreenSettings LoadingScreenSettings;

        public SceneType[] SceneTypes = new SceneType[0];

        public bool IsSuitableForScene(SceneType sceneType)
        {
            return SceneTypes.Contains(sceneType);
        }
    }

    [System.Serializable]
    public class LoadingScreenSettings
    {
        public GameObject LoadingScreen;
        public string TitleLocalizationKey;
        public string DescriptionLocalizatonKey;
        public bool UseRandomImage;
    }

    [System.Serializable]
    public class LocalizationDescriptionEntry
    {
        public string TitleKey;
        public string DescriptionKey;
    }
}
