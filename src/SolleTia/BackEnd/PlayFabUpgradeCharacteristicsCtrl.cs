/*
 * Keeps a client-side cache of the player's character characteristic upgrades and item upgrades,
 * built from a JSON string in the user's read-only data whenever the user-info or equipment
 * controller raises its update event. SetCharactersUpgrades fills per-character
 * CharacterUpgradeCharacteristics records and four per-category item dictionaries, and puts items
 * whose upgrade timer is still running into upgradedNowItems. Update then polls those items each
 * frame and raises OnItemUpgraded when one finishes. Static helpers read the singleton Instance to
 * compute characteristic values, pick random or cheapest upgrade candidates and find upgrades in
 * progress. Three cloud script calls start, immediately finish or pay to finish an item upgrade,
 * and logging out empties every cache.
 */
using System;
using System.Collections.Generic;
using SolleTia;
using UnityEngine;
using UI.UGUI;
using JetBrains.Annotations;
using System.Linq;
using Core.Metrica;
using Core.Upgrades;
using Network.Purchases.PurchaseManagers;
using SolleTia.CharacterUpgrades;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;

namespace SolleTia.BackEnd
{
    /// <summary>
    /// Groups a character id, a characteristic name and that characteristic's upgrade state;
    /// returned by the random-pick, generated and in-progress characteristic queries.
    /// </summary>
    public class UpgradeCharacterInfo
    {
        public string CharacterId;
        public string CharcateristicsName;
        public CharacteristicsValue CharacteristicsValue;
    }

    /// <summary>
    /// Groups an item id with its gameplay category and cached upgrade state; AddAllItemsIntoList
    /// builds these for every known item of a type.
    /// </summary>
    public class UpgradeItemInfo
    {
        public string ItemId;
        public GameplayItemType ItemType;
        public CharacteristicsValue CharacteristicsValue;

        /// <summary>
        /// Checks in order and returns false at the first failure: the type must match, a
        /// purchasable item must be owned, a unique item's character must be available, and the
        /// item's required level must not exceed the player's level.
        /// </summary>
        public bool IsCorrectItem(GameplayItemType itemType)
        {
            if (ItemType != itemType) return false;

            if (PurchasableItemsManager.IsPurchasableItem(ItemId) && !PurchasableItemsManager.PlayerHasItem(ItemId))
                return false;

            if (UI.UGUI.UniqueItemsManager.IsUniqueItem(ItemId) && !PlayFabCharacterCtrl.IsAvailableCharacter(UI.UGUI.UniqueItemsManager.GetCharacterIdByUniqueItem(ItemId)))
                return false;

            // Reached only after the type, ownership and character checks have passed.
            var itemInfo = UnlockableItemsManager.GameplayItems.GetGameplayItemInfo(ItemId);
         
            // Equal levels pass, so an item needing level 5 is accepted for a level-5 player.
            if (itemInfo.requiredLevel > PlayFabUserInfoCtrl.currentLevel) return false;

            return true;
        }
    }

    /// <summary>
    /// MonoBehaviour whose latest Awake makes it the static Instance; the static query methods read
    /// all their data through that reference.
    /// </summary>
    public class PlayFabUpgradeCharacteristicsCtrl : MonoBehaviour
    {        
        /// <summary>
        /// Read-only data key whose whole string value holds the upgrades JSON; the value is also
        /// stored in lastUpgradesKey to detect unchanged data.
        /// </summary>
        private const string UpgradesTitleName = "playerUnlockableUpgradeItems";
        /// <summary>
        /// Section of the upgrades JSON whose keys join a characteristic and a character id with an
        /// underscore, each mapping to an object with Level and Time.
        /// </summary>
        private const string UpgradesCharacteristicsName = "upgrades";
        /// <summary>
        /// Read-only data key parsed into chipsLevel at the end of each full parse; when it is
        /// absent the level stays 0.
        /// </summary>
        private const string CHIPS_LEVEL = "chipsLevel";

        public static PlayFabUpgradeCharacteristicsCtrl Instance { get; private set; }

        /// <summary>
        /// Keyed by character id; entries come from parsing and also from
        /// GetCharacterUpgradeCharacteristics, which adds an empty record for any name it is asked
        /// about.
        /// </summary>
        public Dictionary<string, CharacterUpgradeCharacteristics> CharactersUpgrades = new Dictionary<string, CharacterUpgradeCharacteristics>();

        /// <summary>
        /// Each of the four item dictionaries is keyed by item id and filled from one JSON section;
        /// GetUpgradeItem searches them in the order abilities, towers, reinforcements, weapons.
        /// </summary>
        private Dictionary<string, CharacteristicsValue> abilitiesUpgrades = new Dictionary<string, CharacteristicsValue>();
        private Dictionary<string, CharacteristicsValue> towerssUpgrades= new Dictionary<string, CharacteristicsValue>();
        private Dictionary<string, CharacteristicsValue> reinforcementsUpgrades = new Dictionary<string, CharacteristicsValue>();
        private Dictionary<string, CharacteristicsValue> weaponsUpgrades = new Dictionary<string, CharacteristicsValue>();

        /// <summary>
        /// Items whose upgrade was running but not yet finished when the data was parsed; Update
        /// drains this as the upgrades complete.
        /// </summary>
        private Dictionary<string, CharacteristicsValue> upgradedNowItems = new Dictionary<string, CharacteristicsValue>();
        /// <summary>
        /// Scratch list used by Update, because removing entries from upgradedNowItems while
        /// enumerating it would throw InvalidOperationException.
        /// </summary>
        private List<string> upgradedItemsForRemove = new List<string>();

        /// <summary>
        /// Raw upgrades JSON from the last full parse; an identical incoming string skips the
        /// rebuild, and ClearItems sets it to null so the next call always rebuilds.
        /// </summary>
        private string lastUpgradesKey;
        /// <summary>
        /// Static so other code can read it without an instance; reset to 0 on every full parse
        /// before the read-only value is applied.
        /// </summary>
        private static int chipsLevel;
        public static int ChipsLevel => chipsLevel;

        /// <summary>
        /// Raised only at the end of a full parse, after chipsLevel is set; calls that find missing
        /// or unchanged data do not raise it.
        /// </summary>
        public static event Action OnCharacteristicsSaved;

        /// <summary>
        /// A plain delegate field rather than an event, so outside code can also assign or invoke
        /// it; SetCharactersUpgrades invokes it on every call, including the early returns.
        /// </summary>
        public static Action onSetCharactersUpgrades;
        /// <summary>
        /// Raised by Update when a tracked upgrade completes, and by the two finish-upgrade
        /// requests after user info is refreshed.
        /// </summary>
        public static event Action<string> OnItemUpgraded;
        /// <summary>
        /// Raised during parsing for each item whose upgrade is still counting down.
        /// </summary>
        public static event Action<string> OnItemUpgradeStart;

        private void Awake()
        {
            // The most recently awakened component becomes Instance; OnDestroy clears the
            // reference only if it still points here.
            Instance = this;
            // Both update events lead to the same rebuild, and the lastUpgradesKey check keeps
            // repeated calls with unchanged data cheap.
            PlayFabUserInfoCtrl.onUpdateReadOnlyData += SetCharactersUpgrades;
            PlayFabEquipmentCtrl.onUpdateEquipment += SetCharactersUpgrades;
            onSetCharactersUpgrades += EquipmentManager.UpdateTalents;
            PlayFabLoginCtrl.onLogOut += OnLogOut;
        }

        private void OnDestroy()
        {
            // The events are static, so without these removals they would keep calling into this
            // destroyed component.
            PlayFabUserInfoCtrl.onUpdateReadOnlyData -= SetCharactersUpgrades;
            PlayFabEquipmentCtrl.onUpdateEquipment -= SetCharactersUpgrades;
            onSetCharactersUpgrades -= EquipmentManager.UpdateTalents;
            PlayFabLoginCtrl.onLogOut -= OnLogOut;

            // Prevents a destroyed older component from clearing the reference to a newer one.
            if (Instance == this)
            {
                Instance = null;
            }
        }

        private void OnLogOut()
        {
            ClearItems();
        }

        [UsedImplicitly]
        private void Update()
        {
            // Skips all per-frame work while no tracked upgrade is running.
            if (upgradedNowItems.Count <= 0) return;

            foreach (var items in upgradedNowItems)
            {
                // Each item is collected on the first frame its value reports
                // IsUnderUpgradeAndUpgraded, so OnItemUpgraded fires once for it until the next
                // parse adds it again.
                if (items.Value.IsUnderUpgradeAndUpgraded)
                    upgradedItemsForRemove.Add(items.Key);
            }

            if (upgradedItemsForRemove.Count <= 0) return;

            // Removal happens in this second loop, after the enumeration of upgradedNowItems has
            // ended.
            foreach (var item in upgradedItemsForRemove)
            {
                upgradedNowItems.Remove(item);
                OnItemUpgraded?.Invoke(item);
            }

            upgradedItemsForRemove.Clear();
        }

        /// <summary>
        /// A newLevel of -1 means the character's current level for this characteristic is used. If
        /// the character has no cached record, -1 is passed through unchanged, which gives the same
        /// result as GetMinCharacteristicValue for that type. Speed passes 100 as the output
        /// modifier and every other type passes 1, always with field index 0.
        /// </summary>
        public static float GetCharacteristicValue(string characterId, Core.Upgrades.CharacteristicType type, int newLevel = -1)
        {
            var level = newLevel;
            var character = GetCharacteristic(characterId);
            if (character != null && level == -1)
            {
                // The enum type is turned into the string key used by the character's
                // characteristics dictionary.
                var charateristicId = Core.Upgrades.UpgradesHandler.GetCharacteristicId(type);
                level = character.characteristics[charateristicId].GetCurrentLevel();
            }

            return Core.Upgrades.UpgradesHandler.GetFloatUpgradeValue(level, characterId, type,
                type == Core.Upgrades.CharacteristicType.Speed ? 100 : 1, 0);
        }

        /// <summary>
        /// The string-id overload gets its field index and output modifier from the helpers below.
        /// It differs from the enum overload: here every id except Life uses modifier 100, and Rage
        /// reads field index 3. For example, "Damage" gives index 0 and modifier 100, while "Life"
        /// gives index 0 and modifier 1.
        /// </summary>
        public static float GetCharacteristicValue(string characterId, string characteristicId, int newLevel = -1)
        {
            var level = newLevel;
            var character = GetCharacteristic(characterId);
            if (character != null && level == -1)
            {
                level = character.characteristics[characteristicId].GetCurrentLevel();
            }
            var fieldIndex = GetFieldIndex(characteristicId);
            var outModificator = GetOutModificator(characteristicId);
            return Core.Upgrades.UpgradesHandler.GetFloatUpgradeValue(level, characterId, characteristicId, outModificator, fieldIndex);
        }

        /// <summary>
        /// A level of -1 asks UpgradesHandler for the base value, using the same modifier rule as
        /// the enum overload of GetCharacteristicValue.
        /// </summary>
        public static float GetMinCharacteristicValue(string characterId, Core.Upgrades.CharacteristicType type)
        {
            return Core.Upgrades.UpgradesHandler.GetFloatUpgradeValue(-1, characterId, type,
                type == Core.Upgrades.CharacteristicType.Speed ? 100 : 1, 0);
        }

        /// <summary>
        /// Base value for a string id, using the same field index and modifier rules as the string
        /// overload of GetCharacteristicValue.
        /// </summary>
        public static float GetMinCharacteristicValue(string characterId, string characteristicId)
        {
            var fieldIndex = GetFieldIndex(characteristicId);
            var outModificator = GetOutModificator(characteristicId);
            return Core.Upgrades.UpgradesHandler.GetFloatUpgradeValue(-1, characterId, characteristicId, outModificator, fieldIndex);
        }

        /// <summary>
        /// Only "Rage" maps to another field index; any other id, including unknown ones, falls
        /// back to 0.
        /// </summary>
        private static int GetFieldIndex(string characteristicId)
        {
            switch (characteristicId)
            {
                case "Rage":
                    return 3;
            }
            return 0;
        }

        /// <summary>
        /// Only "Life" gets modifier 1; any other id, including unknown ones, gets 100.
        /// </summary>
        private static int GetOutModificator(string characteristicId)
        {
            switch (characteristicId)
            {
                case "Life":
                    return 1;
            }
            return 100;
        }

        /// <summary>
        /// Returns null when there is no instance, the cache is null or empty, or the character has
        /// no record; the value getters treat null as "use the level given".
        /// </summary>
        private static CharacterUpgradeCharacteristics GetCharacteristic(string charaterId)
        {
            if (Instance == null || Instance.CharactersUpgrades == null || Instance.CharactersUpgrades.Count <= 0 ||
                !Instance.CharactersUpgrades.ContainsKey(charaterId))
                return null;

            return Instance.CharactersUpgrades[charaterId];
        }

        /// <summary>
        /// A character with no cached record gets a random characteristic from
        /// GenerateCharacterInfo, with no chip check. Otherwise the character needs free chips. A
        /// characteristic qualifies only if it is not under upgrade, is below the last index of
        /// ChipsCharacteristicsCosts, and its next level costs strictly less than the free chips.
        /// For example, with 5 cost entries and level 2, the cost at index 3 is compared; 4 free
        /// chips against a cost of 4 is rejected.
        /// </summary>
        public static UpgradeCharacterInfo GetRandomUpgradableCharacteristic(string characterName)
        {
            if (!Instance.CharactersUpgrades.ContainsKey(characterName))
            {
                return GenerateCharacterInfo(characterName);
            }

            var characteristics = Instance.CharactersUpgrades[characterName];

            var freeChips = characteristics.GetFreeChipsCount();

            // Zero or negative free chips means nothing can be afforded, so the method returns
            // null before scanning.
            if (freeChips <= 0)
                return null;
            var allowedCharacteristics = new List<UpgradeCharacterInfo>();
            foreach (var characteristics2 in characteristics.characteristics)
            {
                if (!characteristics2.Value.IsUnderUpgrade && characteristics2.Value.GetCurrentLevel() < ChipsUpgradeSystem.ChipsCharacteristicsCosts.Count - 1)
                {
                    var value = ChipsUpgradeSystem.ChipsCharacteristicsCosts[characteristics2.Value.GetCurrentLevel() + 1];
                    if (freeChips > value)
                    {
                        allowedCharacteristics.Add(new UpgradeCharacterInfo()
                        {
                            CharacterId = characterName,
                            CharcateristicsName = characteristics2.Key,
                            CharacteristicsValue = characteristics2.Value
                        });
                    }
                }
            }

            if (allowedCharacteristics.Count == 0)
                return null;
            // Random.Range with integer bounds excludes the upper bound, so each qualifying
            // candidate is equally likely.
            return allowedCharacteristics[UnityEngine.Random.Range(0, allowedCharacteristics.Count)];
        }

        /// <summary>
        /// Picks one of five characteristic names uniformly and attaches a fresh
        /// CharacteristicsValue, so the result carries no cached level or timer.
        /// </summary>
        public static UpgradeCharacterInfo GenerateCharacterInfo(string characterName)
        {
            string[] types = new string[]
                             {
                                 "Ultimate",
                                 "Damage",
                                 "Speed",
                                 "Rage",
                                 "Life",
                             };

            return new UpgradeCharacterInfo()
                   {
                       CharacterId = characterName,
                       CharcateristicsName = types[UnityEngine.Random.Range(0, types.Length)],
                       CharacteristicsValue = new CharacteristicsValue()
                   };
        }

        /// <summary>
        /// Gathers every weapon, ability, tower and reinforcement item, skips items at max level
        /// and items whose upgrade cost the player cannot cover, and returns all items tied at the
        /// lowest remaining cost. An empty list means nothing affordable is left to upgrade.
        /// </summary>
        public static List<UpgradeItemInfo> GetAllUpgradeItemsWithMinimalPrice()
        {
            var upgradables = new List<UpgradeItemInfo>();

            AddAllItemsIntoList(upgradables, GameplayItemType.Weapon);
            AddAllItemsIntoList(upgradables, GameplayItemType.Ability);
            AddAllItemsIntoList(upgradables, GameplayItemType.Tower);
            AddAllItemsIntoList(upgradables, GameplayItemType.Reinforcement);

            var result = new List<UpgradeItemInfo>();
            // Starting at int.MaxValue makes the first affordable item set the minimum.
            var minPrice = int.MaxValue;

            // Trace with affordable costs 50, 30, 30, 80: 50 starts the list, the first 30 clears
            // it and becomes the minimum, the second 30 is appended, and 80 is skipped, giving two
            // items.
            foreach (var upgradableItem in upgradables)
            {
                if (upgradableItem.CharacteristicsValue.IsMaxLevelItem)
                    continue;

                var upgradeCost = UpgradeItems.GetDetailsUpgradeCost(upgradableItem.ItemId);

                // Affordability is checked against the player's balance in the "GD" currency for
                // the item's details upgrade cost.
                if (!PlayFabUserInfoCtrl.ValidateCurrency("GD", upgradeCost))
                    continue;

                if (upgradeCost > minPrice)
                    continue;

                if (upgradeCost < minPrice)
                {
                    result.Clear();
                    result.Add(upgradableItem);
                    minPrice = upgradeCost;
                }
                else if (upgradeCost == minPrice)
                {
                    result.Add(upgradableItem);
                }
            }

            return result;
        }

        /// <summary>
        /// Adds nothing when GameplayItems or its result for the type is null. Items with no cached
        /// upgrade still get an entry, holding the fresh value that GetUpgradeItem returns.
        /// </summary>
        public static void AddAllItemsIntoList(List<UpgradeItemInfo> resultList, GameplayItemType itemType)
        {
            var items = UnlockableItemsManager.GameplayItems?.GetAllGameplayItemWithType(itemType);

            if (items == null)
                return;

            foreach (var item in items)
            {
                var upgradeItem = GetUpgradeItem(item.Value.itemId);

                resultList.Add(new UpgradeItemInfo()
                               {
                                   ItemId = item.Value.itemId,
                                   ItemType = itemType,
                                   CharacteristicsValue = upgradeItem
                               });
            }
        }

        /// <summary>
        /// Never returns null: a missing instance or an unknown id gives a new
        /// CharacteristicsValue. If an id appears in several dictionaries, the first in search
        /// order wins.
        /// </summary>
        public static CharacteristicsValue GetUpgradeItem(string itemId)
        {
            if (Instance == null || Instance.abilitiesUpgrades == null || Instance.weaponsUpgrades == null ||
                Instance.towerssUpgrades == null || Instance.reinforcementsUpgrades == null)
            {
                return new CharacteristicsValue();
            }

            if (Instance.abilitiesUpgrades.ContainsKey(itemId))
            {
                return Instance.abilitiesUpgrades[itemId];
            }

            if (Instance.towerssUpgrades.ContainsKey(itemId))
            {
                return Instance.towerssUpgrades[itemId];
            }

            if (Instance.reinforcementsUpgrades.ContainsKey(itemId))
            {
                return Instance.reinforcementsUpgrades[itemId];
            }

            if (Instance.weaponsUpgrades.ContainsKey(itemId))
            {
                return Instance.weaponsUpgrades[itemId];
            }

            return new CharacteristicsValue();
        }

        /// <summary>
        /// Rebuilds the caches only when the upgrades string is present and differs from the last
        /// one parsed; otherwise it just raises onSetCharactersUpgrades so listeners refresh from
        /// the current cache. A full rebuild parses characteristics, then the four item sections,
        /// raises onSetCharactersUpgrades, updates chipsLevel and finally raises
        /// OnCharacteristicsSaved.
        /// </summary>
        public void SetCharactersUpgrades()
        {
            if (!PlayFabUserInfoCtrl.userReadOnlyData.ContainsKey(UpgradesTitleName))
            {
                onSetCharactersUpgrades?.Invoke();
                return;
            }

            if (lastUpgradesKey == PlayFabUserInfoCtrl.userReadOnlyData[UpgradesTitleName].Value)
            {
                onSetCharactersUpgrades?.Invoke();
                return;
            }

            // Clearing first is required because the item dictionaries and upgradedNowItems are
            // filled with Add, which throws ArgumentException on a key that is already present.
            ClearItems();
            lastUpgradesKey = PlayFabUserInfoCtrl.userReadOnlyData[UpgradesTitleName].Value;

            var upgradesJson = JsonWrapper.DeserializeObject<JsonObject>(PlayFabUserInfoCtrl.userReadOnlyData?[UpgradesTitleName]?.Value);

            if (upgradesJson.ContainsKey(UpgradesCharacteristicsName))
            {
                var characters = JsonWrapper.DeserializeObject<JsonObject>(upgradesJson[UpgradesCharacteristicsName].ToString());

                foreach (var character in characters)
                {
                    var characterAndCharacteristic = character.Key;


                    // The split is at the first underscore, so "Speed_knight_2" gives
                    // characteristic "Speed" and character "knight_2".
                    var underScoreIndex = characterAndCharacteristic.IndexOf("_");

                    var characteristicIdentifier = characterAndCharacteristic.Substring(0, underScoreIndex);
                    var characterId = characterAndCharacteristic.Substring(underScoreIndex + 1, characterAndCharacteristic.Length - underScoreIndex - 1);

                    // Several characteristics of the same character share one record, created on
                    // the first key that names that character.
                    if (!CharactersUpgrades.ContainsKey(characterId))
                    {
                        CharactersUpgrades.Add(characterId, new CharacterUpgradeCharacteristics(characterId));
                    }

                    var characteristic = JsonWrapper.DeserializeObject<JsonObject>(character.Value.ToString());

                    var level = Convert.ToInt32(characteristic["Level"]);

                    // An empty Time string leaves the default DateTime and marks the
                    // characteristic as not under upgrade; otherwise Time is read as a 64-bit
                    // millisecond count and converted with ToDateTimeFromJavaMilliseconds.
                    DateTime time = default(DateTime);
                    var underUpgradeNow = false;
                    var upgradeTime = characteristic["Time"].ToString();
                    if (!string.IsNullOrEmpty(upgradeTime))
                    {
                        time = MathHelper.ToDateTimeFromJavaMilliseconds(Convert.ToInt64(upgradeTime));
                        underUpgradeNow = true;
                    }

                    CharactersUpgrades[characterId].UpdateCharacteristicById(characteristicIdentifier, level, time, underUpgradeNow);
                }
            }

            // Each of the four item sections is optional; the "guns" section fills
            // weaponsUpgrades.
            if (upgradesJson.ContainsKey("abilities"))
            {
                ParseItemsUpgrades("abilities", abilitiesUpgrades, upgradesJson);
            }

            if (upgradesJson.ContainsKey("towers"))
            {
                ParseItemsUpgrades("towers", towerssUpgrades, upgradesJson);
            }

            if (upgradesJson.ContainsKey("reinforcements"))
            {
                ParseItemsUpgrades("reinforcements", reinforcementsUpgrades, upgradesJson);
            }

            if (upgradesJson.ContainsKey("guns"))
            {
                ParseItemsUpgrades("guns", weaponsUpgrades, upgradesJson);
            }

            // Raised before chipsLevel is updated, so handlers of this delegate still see the
            // previous ChipsLevel, while OnCharacteristicsSaved handlers see the new one.
            onSetCharactersUpgrades?.Invoke();

            chipsLevel = 0;
            if (PlayFabUserInfoCtrl.userReadOnlyData.ContainsKey(CHIPS_LEVEL))
                chipsLevel = int.Parse(PlayFabUserInfoCtrl.userReadOnlyData[CHIPS_LEVEL].Value);
            OnCharacteristicsSaved?.Invoke();
        }

        /// <summary>
        /// Adds an empty record for an unknown name, and that record stays in the cache until the
        /// next ClearItems.
        /// </summary>
        public CharacterUpgradeCharacteristics GetCharacterUpgradeCharacteristics(string characterName)
        {
            if (!CharactersUpgrades.ContainsKey(characterName))
            {
                CharactersUpgrades.Add(characterName, new CharacterUpgradeCharacteristics(characterName));
            }

            return CharactersUpgrades[characterName];
        }

        /// <summary>
        /// All four chip helpers use the selected character when none is given, and return false or
        /// 0 for an empty id or a character that is not available, before touching the cache.
        /// </summary>
        public bool HasAnyChips(string character = null)
        {
            var targetCharacter = character ?? EquipmentManager.SelectedCharacterId;
            if (string.IsNullOrEmpty(targetCharacter))
                return false;

            if (!PlayFabCharacterCtrl.IsAvailableCharacter(targetCharacter))
                return false;

            return GetCharacterUpgradeCharacteristics(targetCharacter).GetFreeChipsCount() > 0;
        }

        public int GetTotalChipsCount(string character = null)
        {
            var targetCharacter = character ?? EquipmentManager.SelectedCharacterId;
            if (string.IsNullOrEmpty(targetCharacter))
                return 0;

            if (!PlayFabCharacterCtrl.IsAvailableCharacter(targetCharacter))
                return 0;

            return GetCharacterUpgradeCharacteristics(targetCharacter).GetTotalChipsCount();
        }

        public int GetSettedChipsCount(string character = null)
        {
            var targetCharacter = character ?? EquipmentManager.SelectedCharacterId;
            if (string.IsNullOrEmpty(targetCharacter))
                return 0;

            if (!PlayFabCharacterCtrl.IsAvailableCharacter(targetCharacter))
                return 0;

            return GetCharacterUpgradeCharacteristics(targetCharacter).GetSettedChipsCount();
        }

        public int GetFreeChipsCount(string character = null)
        {
            var targetCharacter = character ?? EquipmentManager.SelectedCharacterId;
            if (string.IsNullOrEmpty(targetCharacter))
                return 0;

            if (!PlayFabCharacterCtrl.IsAvailableCharacter(targetCharacter))
                return 0;

            return GetCharacterUpgradeCharacteristics(targetCharacter).GetFreeChipsCount();
        }

        /// <summary>
        /// Returns true only if a currently available character has at least one chip placed; chips
        /// on unavailable characters are ignored.
        /// </summary>
        public bool PlayerSpentAnyChips()
        {
            var availableCharacters = new List<string>();
            foreach (var character in PlayFabCharacterCtrl.CharactersInfo)
            {
                if (PlayFabCharacterCtrl.IsAvailableCharacter(character.id))
                    availableCharacters.Add(character.id);
            }

            foreach (var characterUpgrade in CharactersUpgrades)
            {
                if (!availableCharacters.Contains(characterUpgrade.Key) || characterUpgrade.Value.GetSettedChipsCount() <= 0)
                    continue;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Empties every cache and forgets the last parsed string, so the next
        /// SetCharactersUpgrades call rebuilds even if the data is the same.
        /// </summary>
        private void ClearItems()
        {
            CharactersUpgrades.Clear();
            abilitiesUpgrades.Clear();
            towerssUpgrades.Clear();
            reinforcementsUpgrades.Clear();
            weaponsUpgrades.Clear();
            upgradedNowItems.Clear();
            upgradedItemsForRemove.Clear();
            lastUpgradesKey = null;
        }

        /// <summary>
        /// Turns one JSON section of item id → {Level, Time} into CharacteristicsValue entries in
        /// the target dictionary, using the same Time rule as characteristics: empty means idle,
        /// otherwise a millisecond timestamp marking the item as under upgrade.
        /// </summary>
        private void ParseItemsUpgrades(string upgradesKey, Dictionary<string, CharacteristicsValue> targetUprgades,
            JsonObject upgradesJson)
        {
            var items = JsonWrapper.DeserializeObject<JsonObject>(upgradesJson[upgradesKey].ToString());

            foreach (var item in items)
            {
                var itemId = item.Key;

                var upgradeJson = JsonWrapper.DeserializeObject<JsonObject>(item.Value.ToString());

                DateTime time = default(DateTime);
                var underUpgradeNow = false;
                var upgradeTime = upgradeJson["Time"].ToString();
                var level = Convert.ToInt32(upgradeJson["Level"]);

                if (!string.IsNullOrEmpty(upgradeTime))
                {
                    time = MathHelper.ToDateTimeFromJavaMilliseconds(Convert.ToInt64(upgradeTime));
                    underUpgradeNow = true;
                }

                var item2 = new CharacteristicsValue();

                item2.UpdateCharacteristics(level, time, underUpgradeNow);

                targetUprgades.Add(itemId, item2);

                // Only upgrades still counting down are tracked for Update and announced with
                // OnItemUpgradeStart; upgrades that are already finished are just stored.
                if (item2.IsUnderUpgradeButNotUpgradedYet)
                {
                    upgradedNowItems.Add(itemId, item2);
                    OnItemUpgradeStart?.Invoke(itemId);
                }
            }
        }

        /// <summary>
        /// With no type, returns the first key that the dictionary enumerates. With a type,
        /// matching is by group: an ability type matches any tracked ability and a common type
        /// matches any tracked common item. Items with no gameplay info are skipped, and a type in
        /// neither group returns null.
        /// </summary>
        public static string GetCurrentUpgradableItemId(GameplayItemType? itemType = null)
        {
            if (Instance == null || Instance.upgradedNowItems == null || Instance.upgradedNowItems.Count == 0)
            {
                return null;
            }

            if (!itemType.HasValue)
                return Instance.upgradedNowItems.FirstOrDefault().Key;

            foreach (var item in Instance.upgradedNowItems)
            {
                var itemInfo = UnlockableItemsManager.GameplayItems.GetGameplayItemInfo(item.Key);
                
                if (itemInfo == null)
                    continue;

                if (itemType.Value.IsAbility() && itemInfo.itemType.IsAbility())
                    return item.Key;

                if (itemType.Value.IsCommon() && itemInfo.itemType.IsCommon())
                    return item.Key;
            }

            return null;
        }

        /// <summary>
        /// Returns the first characteristic, across all cached characters in enumeration order,
        /// whose TimeToActivate is still ahead of the server time, or null if there is none.
        /// </summary>
        public static UpgradeCharacterInfo GetCurrentUpgradableCharacteristic()
        {
            if (Instance == null)
            {
                return null;
            }

            var charactersUpgrades = Instance.CharactersUpgrades.Values;

            foreach (var characterUpgrade in charactersUpgrades)
            {
                foreach (var characteristics in characterUpgrade.characteristics)
                {
                    if (PlayFabCtrl.ServerTime < characteristics.Value.TimeToActivate)
                    {
                        return new UpgradeCharacterInfo()
                               {
                                   CharacterId = characterUpgrade.CharacterName,
                                   CharcateristicsName = characteristics.Key,
                                   CharacteristicsValue = characteristics.Value
                               };
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Runs the StartUpgrade cloud script with the item, its class and whether missing scrap
        /// should be bought. On status "OK" it refreshes user info and reports success from that
        /// refresh's callback, and sends the equipment-upgrade and soft-currency metrics right
        /// after the UpdateUserInfo call, not inside its callback.
        /// </summary>
        public static void StartUpgradeItem(string itemId, string itemClass, Action<bool, string> onFinish, bool buyMissingScrap = false)
        {
            var request = new ExecuteCloudScriptRequest();
            request.FunctionName = "StartUpgrade";
            // The same script revision is pinned by all three upgrade requests in this class.
            request.SpecificRevision = 847;

            request.FunctionParameter = new
                                        {
                                            ItemId = itemId,
                                            ItemClass = itemClass,
                                            BuyMissingScrap = buyMissingScrap
                                        };

            Action<ExecuteCloudScriptResult> callback = result =>
                                                        {
                                                            try
                                                            {
                                                                var jsonObject = result.FunctionResult as JsonObject;

                                                                // A non-"OK" status with messageValue reports that
                                                                // localized message; a null result, or one with
                                                                // neither status "OK" nor a messageValue, gets the
                                                                // default error title below.
                                                                if (jsonObject != null && jsonObject.ContainsKey("status"))
                                                                {
                                                                    if ((jsonObject["status"] as string) == "OK")
                                                                    {
                                                                        PlayFabUserInfoCtrl
                                                                            .UpdateUserInfo(
                                                                                b => { onFinish?.Invoke(true, ""); });

                                                                        // The level sent is the cached current level plus 3,
                                                                        // and the cost is the details upgrade cost of the
                                                                        // item.
                                                                        Metrica.ReportEventUpgradeEquip(itemClass, itemId, GetUpgradeItem(itemId).GetCurrentLevel() + 3,
                                                                            UpgradeItems.GetDetailsUpgradeCost(itemId));

                                                                        // The spend is reported as a negative soft-currency
                                                                        // amount equal to the details upgrade cost.
                                                                        Metrica.ReportEventSoftCurrency(-UpgradeItems.GetDetailsUpgradeCost(itemId), itemId,
                                                                            Metrica.CurrencyCategory.UPGRADE, "Upgrade", itemClass);
                                                                        return;
                                                                    }
                                                                    else if (jsonObject.ContainsKey("messageValue"))
                                                                    {
                                                                        onFinish?.Invoke(false, Localization.Get(jsonObject["messageValue"] as string));
                                                                    }
                                                                }

                                                                if (jsonObject == null || !jsonObject.ContainsKey("messageValue"))
                                                                {
                                                                    onFinish?.Invoke(false, Localization.Get("notification_error_view_default_title", true));
                                                                }
                                                            }
                                                            catch (Exception exc)
                                                            {
                                                                // Any exception while reading the result is logged
                                                                // together with the raw FunctionResult and reported
                                                                // as a failure with the default error title.
                                                                Debug.LogError("Exception: " + result.FunctionResult + " || " + exc);
                                                                onFinish?.Invoke(false, Localization.Get("notification_error_view_default_title", true));
                                                            }
                                                        };

            // API-level failures go to the shared error handler first and then fail the caller's
            // callback with the default title.
            Action<PlayFabError> errorCallBack = error =>
                                                 {
                                                     PlayFabErrorCtrl.onError(error);
                                                     onFinish?.Invoke(false, Localization.Get("notification_error_view_default_title", true));
                                                 };

            PlayFabClientAPI.ExecuteCloudScript(request, callback, errorCallBack);
        }

        /// <summary>
        /// Runs the ImmediateFinishUpgradeByMoney cloud script, sending an empty SpecificVersion.
        /// On "OK", after user info refreshes, it reports success and then raises OnItemUpgraded;
        /// this path sends no metrics.
        /// </summary>
        public static void StartImmediateUpgradeItem(string itemId, string itemClass, Action<bool, string> onFinish)
        {
            var request = new ExecuteCloudScriptRequest();
            request.FunctionName = "ImmediateFinishUpgradeByMoney";

            request.FunctionParameter = new
                                        {
                                            ItemId = itemId,
                                            ItemClass = itemClass,
                                            SpecificVersion = string.Empty
                                        };

            request.SpecificRevision = 847;

            Action<ExecuteCloudScriptResult> callback = result =>
                                                        {
                                                            try
                                                            {
                                                                var jsonObject = result.FunctionResult as JsonObject;

                                                                if (jsonObject != null && jsonObject.ContainsKey("status"))
                                                                {
                                                                    if ((jsonObject["status"] as string) == "OK")
                                                                    {
                                                                        PlayFabUserInfoCtrl
                                                                            .UpdateUserInfo(
                                                                                b =>
                                                                                {
                                                                                    onFinish?.Invoke(true, "");
                                                                                    OnItemUpgraded?.Invoke(itemId);
                                                                                });
                                                                        return;
                                                                    }
                                                                    else if (jsonObject.ContainsKey("messageValue"))
                                                                    {
                                                                        onFinish?.Invoke(false, Localization.Get(jsonObject["messageValue"] as string));
                                                                    }
                                                                }

                                                                if (jsonObject == null || !jsonObject.ContainsKey("messageValue"))
                                                                {
                                                                    onFinish?.Invoke(false, Localization.Get("notification_error_view_default_title", true));
                                                                }
                                                            }
                                                            catch (Exception exc)
                                                            {
                                                                Debug.LogError("Exception: " + result.FunctionResult + " || " + exc);
                                                                onFinish?.Invoke(false, Localization.Get("notification_error_view_default_title", true));
                                                            }
                                                        };

            Action<PlayFabError> errorCallBack = error =>
                                                 {
                                                     PlayFabErrorCtrl.onError(error);
                                                     onFinish?.Invoke(false, Localization.Get("notification_error_view_default_title", true));
                                                 };

            PlayFabClientAPI.ExecuteCloudScript(request, callback, errorCallBack);
        }

        /// <summary>
        /// Закончить прокачку вещи монетами
        /// </summary>
        public static void FinishUpgradeItemByMoney(string itemId, string itemClass, Action<bool, string> onFinish)
        {
            // Runs the FinishMoneyUpgrade script with the same response rules as the two requests
            // above. On success, inside the refresh callback, it calls onFinish, raises
            // OnItemUpgraded and then reports the hard-currency spend as the negative money
            // upgrade cost.
            var request = new ExecuteCloudScriptRequest();
            request.FunctionName = "FinishMoneyUpgrade";
            request.SpecificRevision = 847;

            request.FunctionParameter = new
                                        {
                                            ItemId = itemId,
                                            ItemClass = itemClass
                                        };

            Action<ExecuteCloudScriptResult> callback = result =>
                                                        {
                                                            try
                                                            {
                                                                var jsonObject = result.FunctionResult as JsonObject;

                                                                if (jsonObject != null && jsonObject.ContainsKey("status"))
                                                                {
                                                                    if ((jsonObject["status"] as string) == "OK")
                                                                    {
                                                                        PlayFabUserInfoCtrl.UpdateUserInfo(b =>
                                                                                                           {
                                                                                                               onFinish?.Invoke(true,
                                                                                                                   "");
                                                                                                               OnItemUpgraded?.Invoke(
                                                                                                                   itemId);
                                                                                                               Metrica
                                                                                                                   .ReportEventHardCurrency(-UpgradeItems.GetMoneyUpgradeCost(itemId), itemId,
                                                                                                                       Metrica.CurrencyCategory.UPGRADE, "Upgrade", itemClass);
                                                                                                           });
                                                                        return;
                                                                    }
                                                                    else if (jsonObject.ContainsKey("messageValue"))
                                                                    {
                                                                        onFinish?.Invoke(false, Localization.Get(jsonObject["messageValue"] as string));
                                                                    }
                                                                }

                                                                if (jsonObject == null || !jsonObject.ContainsKey("messageValue"))
                                                                {
                                                                    onFinish?.Invoke(false, Localization.Get("notification_error_view_default_title", true));
                                                                }

                                                                // Reached only when the status was not "OK"; a
                                                                // script error in the result is logged after the
                                                                // failure callback has run.
                                                                if (result.Error != null)
                                                                {
                                                                    Debug.LogError(result.Error);
                                                                }
                                                            }
                                                            catch (Exception exc)
                                                            {
                                                                Debug.LogError("Exception: " + result.FunctionResult + " || " + exc);
                                                                onFinish?.Invoke(false, Localization.Get("notification_error_view_default_title", true));
                                                            }
                                                        };

            Action<PlayFabError> errorCallBack = error =>
                                                 {
                                                     PlayFabErrorCtrl.onError(error);
                                                     onFinish?.Invoke(false, Localization.Get("notification_error_view_default_title", true));
                                                 };

            PlayFabClientAPI.ExecuteCloudScript(request, callback, errorCallBack);
        }
    }
}
