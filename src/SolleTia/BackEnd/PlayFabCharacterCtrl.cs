/*
 * Keeps a static, catalog-driven registry of playable characters and tracks which ones the
 * signed-in player owns. Catalog updates rebuild charactersInfo through CharacterInfo, and
 * inventory or premium changes rebuild _availableCharacters from the inventory snapshot. Title
 * data supplies the unlock-level ladder, and read-only user data supplies how many characters were
 * already granted. HasEmptySlots and NextCharacterUnlockLevel combine those two values, and
 * GetNewCharacter asks cloud script for a grant and then refreshes ownership. charactersInfo has
 * to be filled before ownership is rebuilt, because CharacterInstance looks every id up in it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.GameLogic.Aspects.Configs;
using Core.Metrica;
using Core.PlayFab;
using Core.PlayFab.Structures;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using UI;
using UI.UGUI;
using UnityEngine;
using UnityHelpers;

namespace SolleTia.BackEnd
{
    /// <summary>
    /// All registries and handlers are static, so the instance only matters for Awake, which wires
    /// the backend events that keep the registries current.
    /// </summary>
    public class PlayFabCharacterCtrl : MonoBehaviour
    {
        public const string CHARACTER_WITHOUT_RELOADING_ARMORER = "Character-Armorer";
        public const string CHARACTER_FOR_TUTORIAL_AI = "Character-Armorer";

        private const string CHARACTER_CUSTOM_DATA_CODE_UNLOCK_LEVEL = "unlockLevel";
        private const string CHARACTER_CUSTOM_DATA_CODE_PREMIUM = "premiumChar";

        /// <summary>
        /// Unlock levels per grant count, loaded from the "CharsUnlockLevels" title-data key; null
        /// until that key arrives.
        /// </summary>
        private static List<int> charactersUnlockLevels;

        public static event Action<string> OnCharacterSuccesfullyGranted;
        public static Action onChangeAvailableCharacters;
        public static event Action OnCharactersChanged;

        /// <summary>
        /// Every version-valid catalog character, keyed by catalog ItemId and rebuilt by
        /// SplitCatalog.
        /// </summary>
        private static readonly Dictionary<string, CharacterInfo> charactersInfo = new Dictionary<string, CharacterInfo>();
        /// <summary>
        /// Characters the player owns, from inventory plus every premium character when the user
        /// has premium; rebuilt by UpdateAwailableCharacters.
        /// </summary>
        private static readonly Dictionary<string, CharacterInstance> _availableCharacters = new Dictionary<string, CharacterInstance>();

        /// <summary>
        /// Holds the player's granted-character count from read-only data; null before that data
        /// loads and after logout, which makes the count read as 0.
        /// </summary>
        private static CharacterGrantInfo characterGrantInfo;

        public class CharacterInfo
        {
            public CharacterInfo(CatalogItem ctItem)
            {
                id          = ctItem.ItemId;
                catalogItem = ctItem;
                var metaInfo = ctItem.GetCustomData();

                // A missing "MinVersion" entry counts as unavailable, so the item is dropped by
                // SplitCatalog.
                availableForThisVersion = metaInfo.ContainsKey("MinVersion")
                                          && UnityHelpers.PlayfabExtensions.ValidateGameVersion(metaInfo["MinVersion"] as string);
                // Returning early leaves unlockLevel at 0 and isPremium and IsBuyable at false.
                if (!availableForThisVersion)
                    return;


                var unlockLevel = 0;

                if (metaInfo.ContainsKey(CHARACTER_CUSTOM_DATA_CODE_UNLOCK_LEVEL))
                    int.TryParse(metaInfo[CHARACTER_CUSTOM_DATA_CODE_UNLOCK_LEVEL] as string, out unlockLevel);

                // Only the presence of the premium key matters; its value is never read.
                if (ctItem.ItemClass == "characterPremium" || metaInfo.ContainsKey(CHARACTER_CUSTOM_DATA_CODE_PREMIUM))
                    isPremium = true;

                this.unlockLevel = unlockLevel;
                this.IsBuyable = this.catalogItem.Tags.Contains("buyable-character") || this.catalogItem.Tags.Contains("purchasable");
            }

            public string id { get; private set; }
            public bool availableForThisVersion { get; private set; }
            public int unlockLevel { get; private set; }
            public CatalogItem catalogItem { get; private set; }
            public bool isPremium { get; private set; }
            public bool IsBuyable { get; }
        }

        public class CharacterInstance
        {
            public CharacterInstance(string charId)
            {
                id   = charId;
                // Throws KeyNotFoundException when charId is not in the catalog registry, so the
                // catalog must be loaded first.
                info = charactersInfo[charId];
            }

            public CharacterInstance(ItemInstance itemInstance)
            {
                id           = itemInstance.ItemId;
                info         = charactersInfo[itemInstance.ItemId];
                // A missing purchase date falls back to the current local time. Premium grants
                // made through the string constructor keep DateTime.MinValue, so they sort first
                // by purchase date.
                purchasingDate = itemInstance.PurchaseDate ?? DateTime.Now;
            }

            public string id { get; private set; }
            public CharacterInfo info { get; private set; }
            public DateTime purchasingDate { get; private set; }
        }

        public static List<CharacterInfo> CharactersInfo
        {
            // Returns a copy, so callers can change the list without touching the registry.
            get { return new List<CharacterInfo>(charactersInfo.Values); }
        }

        public static List<string> AvaileableCharacters
        {
            get { return new List<string>(_availableCharacters.Keys); }
        }

        public static CharacterInfo GetCharacterInfo(string characterId)
        {
            if (!charactersInfo.ContainsKey(characterId))
                return null;

            return charactersInfo[characterId];
        }

        public static bool IsAvailableCharacter(string id)
        {
            return _availableCharacters.ContainsKey(id);
        }

        public static bool IsPremiumCharacter(string characterId)
        {
            if (!charactersInfo.ContainsKey(characterId))
                return false;
            var ch = charactersInfo[characterId];
            return ch.isPremium;
        }

        public static bool HasEmptySlots(int? levelToCheck = null)
        {
            // UnAvailableCharacters already holds only unowned characters that are neither buyable
            // nor premium; if there are none, no slot can be filled.
            if (!UnAvailableCharacters.Any(character => !IsPremiumCharacter(character)))
                return false;

            var unlockLevels = CharactersUnlockLevels();
            int playerLevel = levelToCheck ?? PlayFabUserInfoCtrl.currentLevel;
            int charactersGranted = characterGrantInfo?.CountOfGrantedCharacters ?? 0;

            // Each grant uses one ladder entry, so once the grant count reaches the ladder length
            // no slot remains.
            if (unlockLevels.Count <= charactersGranted)
                return false;
            // Checks every remaining entry, not just the next one. With levels [1,5,10], 1 granted
            // and player level 6, index 1 (5) matches and the method returns true; at level 4 it
            // returns false.
            for (int i = charactersGranted; i < unlockLevels.Count; i++)
                if (playerLevel >= unlockLevels[i])
                    return true;

            return false;
        }

        public static int NextCharacterUnlockLevel()
        {
            var unlockLevels = CharactersUnlockLevels();
            int charactersGranted = characterGrantInfo?.CountOfGrantedCharacters ?? 0;

            // With levels [1,5,10] and 3 granted, the ladder is used up, so maxLevel is returned;
            // with 1 granted it returns 5.
            if (unlockLevels.Count <= charactersGranted)
                return PlayFabUserInfoCtrl.maxLevel;
            else
                return unlockLevels[charactersGranted];
        }

        public static List<int> CharactersUnlockLevels()
        {
            // Hands out a fresh empty list until the title data loads, so callers never get null.
            if (charactersUnlockLevels == null)
                return new List<int>();
            return charactersUnlockLevels;
        }

        public static void GetNewCharacter(string characterId, float timeAtSelectScreen, Action<bool> callBack)
        {
            // The count is taken before the grant, so the first character ever granted is number
            // 1.
            var characterNumber = AvaileableCharacters.Count + 1;
            StatisticCtrl.StartCharacterGeting(characterNumber);
            Metrica.ReportEvent("start_hero_selection");

            var request           = new ExecuteCloudScriptRequest();
            request.FunctionName = "getCharacter";
            request.SpecificRevision = 847;
            request.FunctionParameter = new { characterId = characterId };

            Action<PlayFabError>     onError   = error =>
            {
                callBack?.Invoke(false);
                PlayFabErrorCtrl.onError(error);
            };
            Action< ExecuteCloudScriptResult>    onSucces   = delegate(ExecuteCloudScriptResult result)
            {
                try
                {
                    // A non-object result makes JSON null, and the indexer then throws into the
                    // catch below, which reports failure.
                    var JSON = result.FunctionResult as JsonObject;
                    var status = JSON["status"] as string;
                    if (status != "OK")
                    {
                        callBack?.Invoke(false);
                        UnityEngine.Debug.LogError("GetNewCharacter: " + result.FunctionResult);
                        return;
                    }

                    // The caller's callback, the ownership rebuild and the grant event run only
                    // after the inventory reload finishes, so listeners see the new character.
                    PlayFabInventoryCtrl.UpdateInventory(res =>
                                                         {
                                                             callBack?.Invoke(res);
                                                             UpdateAwailableCharacters();
                                                             OnCharacterSuccesfullyGranted.Invoke(characterId);
                                                         });
                    
                    
                    // Statistics are sent as soon as the status is OK, without waiting for the
                    // inventory reload.
                    StatisticCtrl.NewCharacterGeted(characterNumber, characterId);
                    if (characterNumber == 1)
                    {
                        Metrica.ReportEvent("first_hero_selection", new {characterId, timeAtSelectScreen = (int)timeAtSelectScreen});
                        Metrica.ReportEventTutorial("01_hero_selection");
                    }
                }
                catch (Exception ex)
                {
                    callBack?.Invoke(false);
                    UnityEngine.Debug.LogError("Finish parse: " + result.FunctionResult + " || " + ex);
                }
            };

            PlayFabClientAPI.ExecuteCloudScript(request, onSucces, onError, null);
        }

        /// <summary>
        /// Ownership is rebuilt from PlayFabInventoryCtrl.InventorySnapshot; the inventorySnapshot
        /// argument is not read.
        /// </summary>
        public static void SplitAvailableCharacters(List<ItemInstance> inventorySnapshot)
        {
            UpdateAwailableCharacters();
        }

        /// <summary>
        /// Lists catalog characters the player lacks that can only come from level grants;
        /// purchasable and premium ones are left out.
        /// </summary>
        private static List<string> UnAvailableCharacters
        {
            get
            {
                var list = new List<string>();
                foreach (var character in CharactersInfo)
                    if (!AvaileableCharacters.Contains(character.id) && !character.IsBuyable && !character.isPremium)
                        list.Add(character.id);

                return list;
            }
        }

        private static List<string> allCharacters;

        public static List<string> AllCharacters
        {
            get
            {
                // Built once from the catalog as it stood on first access; later calls return that
                // same cached list.
                if (allCharacters == null)
                {
                    allCharacters = new List<string>();
                    foreach (var character in CharactersInfo)
                        allCharacters.Add(character.id);
                }

                return allCharacters;
            }
        }

        public static List<string> AvailableCharactersSortedByPurchasingDate
        {
            get
            {
                var list = new List<KeyValuePair<string, CharacterInstance>>();
                foreach (var pair in _availableCharacters)
                    list.Add(pair);

                // Ascending by date, so the oldest purchase comes first.
                list.Sort((x, y) => x.Value.purchasingDate.CompareTo(y.Value.purchasingDate));

                var result = new List<string>();
                foreach (var pair in list)
                    result.Add(pair.Key);

                return result;
            }
        }

        private static void UpdateAwailableCharacters()
        {
            // Copies the owned keys before the rebuild, so the change check below can compare old
            // and new ownership.
            var old = AvaileableCharacters;

            var invenotoyItems = PlayFabInventoryCtrl.InventorySnapshot;
            _availableCharacters.Clear();
            foreach (var itmeInstanse in invenotoyItems)
                if (itmeInstanse.ItemClass == "character" ||
                    itmeInstanse.ItemClass == "characterPremium")
                {
                    var charInst = new CharacterInstance(itmeInstanse);
                    _availableCharacters[charInst.id] = charInst;
                }

            if (PlayFabPremiumCtrl.UserHasPremium())
                foreach (var character in charactersInfo)
                    if (character.Value.isPremium)
                        _availableCharacters[character.Key] = new CharacterInstance(character.Key);

            if (onChangeAvailableCharacters != null)
            {
                // Fires the change action at most once, either when the count differs or when an
                // old id is gone. Equal counts with no old id missing count as unchanged.
                if (old.Count != _availableCharacters.Count)
                {
                    onChangeAvailableCharacters();
                    return;
                }

                for (var i = 0; i < old.Count; i++)
                {
                    if (!_availableCharacters.ContainsKey(old[i]))
                    {
                        onChangeAvailableCharacters();
                        return;
                    }
                }
            }
        }

        private static void SplitCatalog()
        {
            var ct = PlayFabCatalogsCtrl.GetCatalog("5");

            // Clearing first lets characters removed from the catalog disappear from the registry.
            charactersInfo.Clear();
            foreach (var item in ct)
                if (item.ItemClass == "character" ||
                    item.ItemClass == "characterPremium")
                    try
                    {
                        var charInfo = new CharacterInfo(item);
                        if(!charInfo.availableForThisVersion)
                            continue;
                        // A duplicate ItemId makes Add throw; the catch logs it and the entry
                        // already stored is kept.
                        charactersInfo.Add(charInfo.id, charInfo);
                    }
                    catch (Exception ex)
                    {
                        UnityEngine.Debug.LogError(ex);
                    }

            // Listeners are notified on every rebuild, even when nothing changed.
            OnCharactersChanged?.Invoke();
        }


        protected void Awake()
        {
            PlayFabCatalogsCtrl.onUpdateCatalog += OnUpdateCatalog;
            PlayFabPremiumCtrl.onChange += UpdateAwailableCharacters;
            PlayFabUserInfoCtrl.onUpdateReadOnlyData += OnUpdateReadOnlyData;
            PlayFabTitleDataCtrl.OnTitleDataKeysUpdated += OnTitleDataKeysUpdated;
            PlayFabLoginCtrl.onLogOut += OnLogOut;
        }

        private void OnTitleDataKeysUpdated(Dictionary<string, string> changedKeys)
        {
            // Only reloads the ladder when that specific key changed.
            if (changedKeys.ContainsKey("CharsUnlockLevels"))
                charactersUnlockLevels = PlayFabTitleDataCtrl.GetTitleDataValue<List<int>>("CharsUnlockLevels");
        }

        private void OnLogOut()
        {
            characterGrantInfo = null;
        }

        void OnUpdateReadOnlyData()
        {
            if (PlayFabUserInfoCtrl.userReadOnlyData == null)
                return;
            if (!PlayFabUserInfoCtrl.userReadOnlyData.ContainsKey("CharacterGrantInfo"))
                return;
            // When the key is absent, the earlier grant info stays in place.
            characterGrantInfo = PlayFabSimpleJson.DeserializeObject<CharacterGrantInfo>(
                PlayFabUserInfoCtrl.userReadOnlyData["CharacterGrantInfo"].Value);
        }


        protected void OnUpdateCatalog(string catalogName)
        {
            if (catalogName == "5")
                SplitCatalog();
        }
    }
}
