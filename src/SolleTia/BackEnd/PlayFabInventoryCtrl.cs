/*
 * Keeps a static copy of the player's PlayFab inventory and answers lookups against it, such as
 * items by catalog id, instance id or class, and remaining counts. Every refresh replaces that
 * copy wholesale, then hands it to the per-category splitters for guns, upgrades, emoticons,
 * characters, consumables and clothes, optionally refreshes chest container info, and only after
 * that raises onUpdateInventory and the caller's callback. Crafting, calibration, upgrades,
 * collectible creation and character purchases each run a server call and then refresh the
 * inventory, so their callbacks see the updated snapshot. The remaining helpers evaluate part
 * limits, free-item eligibility, obsolete items and old-gun conversion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Configuration.PlayFab;
using Core.PlayFab;
using Core.PlayFab.Structures;
using Newtonsoft.Json;
using SolleTia.BackEnd.Inventory;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using UI.UGUI;
using UnityEngine;

namespace SolleTia.BackEnd
{
    /// <summary>
    /// Pairs an inventory item with a separate use counter that can be decremented.
    /// </summary>
    internal class ItemWithUses
    {
        public int Uses;
        public ItemInstance Item;

        /// <summary>
        /// Subtracts with no lower bound, so Uses can drop below zero.
        /// </summary>
        public void SubstractUses(int value)
        {
            Uses -= value;
        }
    }

    /// <summary>
    /// Timing and pricing data for one chest container; the three state checks compare the start
    /// and end dates with PlayFabCtrl.ServerTime.
    /// </summary>
    public class ChestContainerInfo
    {
        public string containerId;
        public string containerCatalogItemId;
        public int fastOpenCost;
        public int purchaseCost;
        public DateTime startOpeningDate;
        public DateTime endOpeningDate;
        public int openingDuration;
        /// <summary>
        /// Converts the stored seconds to a TimeSpan, for example 3600 gives one hour.
        /// </summary>
        public TimeSpan OpeningDuration => new TimeSpan(0, 0, openingDuration);

        /// <summary>
        /// Both bounds are inclusive, so a server time exactly equal to the start or the end still
        /// counts as opening.
        /// </summary>
        public bool IsOpening()
        {
            return PlayFabCtrl.ServerTime >= startOpeningDate && PlayFabCtrl.ServerTime <= endOpeningDate;
        }

        /// <summary>
        /// True only strictly after the end date; at the exact end instant IsOpening is still true
        /// and this is false.
        /// </summary>
        public bool ReadyForOpen()
        {
            return endOpeningDate < PlayFabCtrl.ServerTime;
        }

        /// <summary>
        /// True only strictly before the start date, so the three checks never overlap.
        /// </summary>
        public bool IsClosed()
        {
            return startOpeningDate > PlayFabCtrl.ServerTime;
        }
    }

    public class PlayFabInventoryCtrl
    {
        public const string ITEM_CLASS_GUN_PERK_UPGRADE = "GunPerk";
        public const string ITEM_CLASS_GUN_UPGRADE = "GunUpgrade";
        public const string ITEM_CLASS_CONSUMABLE_ITEM = "ConsumItem";

        public const string ITEM_CLASS_GUN_OLD = "guns";
        public const string ITEM_CLASS_GUN = "Gun";

        public const string ITEM_CLASS_CHARACTERS = "character";
        public const string ITEM_CLASS_CLOTHES = "clothes";
        public const string ITEM_CLASS_CHARACTERS_PREMIUM = "characterPremium";

        public const string ITEM_CLASS_CHEST_TOKEN = "ChestToken";
        public const string ITEM_CLASS_CHEST_CONTAINER = "chest";

        public const string CATALOG_TAG_OBSOLETE = "obsolete";
        public const string CATALOG_TAG_EXCHANGE = "exchange";
        public const string CATALOG_TAG_CHEST_AUTO_OPEN = "autoOpen";

        public const string BUY_CHARACTERS_METHOD = "buyCharacters";

        /// <summary>
        /// Key into the user's read-only data and the list key inside its JSON, both read by
        /// IsHasFreeItem.
        /// </summary>
        private const string ReadOnlyDataFreeItemsInfoKey = "FreeItemsInfo";
        private const string PurchasingListKey = "PurchasingsList";

        /// <summary>
        /// Returns the live list, not a copy; each refresh assigns a new list, so references taken
        /// earlier keep the old contents.
        /// </summary>
        public static List<ItemInstance> InventorySnapshot => _inventorySnapshot;

        public static Action onUpdateInventory;

        private static List<ItemInstance> _inventorySnapshot = new List<ItemInstance>();

        /// <summary>
        /// Linear scan that returns the first instance with this catalog id, or null; if several
        /// instances share the id, the later ones are never returned.
        /// </summary>
        public static ItemInstance GetItemById(string itemId)
        {
            foreach (var item in _inventorySnapshot)
            {
                if (item.ItemId == itemId)
                {
                    return item;
                }
            }

            return null;
        }

        public static ItemInstance GetItemByInstanceId(string itemInstanceId)
        {
            foreach (var item in _inventorySnapshot)
            {
                if (item.ItemInstanceId == itemInstanceId)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns true when at least one instance has this catalog id.
        /// </summary>
        public static bool ConstainsItemId(string itemId)
        {
            return _inventorySnapshot.Find((obj) => obj.ItemId == itemId) != null;
        }

        /// <summary>
        /// Looks the item up by instance id even though the parameter is named itemId, and adds
        /// count to RemainingUses in place; a null RemainingUses stays null under nullable
        /// arithmetic, yet the method still returns true.
        /// </summary>
        public static bool ChangeItemsCount(string itemId, int count)
        {
            var itemData = GetItemByInstanceId(itemId);
            if (itemData == null)
            {
                return false;
            }

            itemData.RemainingUses += count;
            return true;
        }

        public static List<ItemInstance> GetItemsByClass(string itemClass)
        {
            return _inventorySnapshot.FindAll((obj) => obj.ItemClass == itemClass);
        }

        /// <summary>
        /// A call with a single string binds to the non-params overload above; a call with no
        /// arguments produces an empty array and so an empty result.
        /// </summary>
        public static List<ItemInstance> GetItemsByClass(params string[] itemClasses)
        {
            return _inventorySnapshot.FindAll((obj) => itemClasses.Contains(obj.ItemClass));
        }

        /// <summary>
        /// Returns 0 both when no instance has the id and when the first match has no
        /// RemainingUses, so callers cannot tell these cases apart.
        /// </summary>
        public static int GetItemCount(string itemId)
        {
            var itemData = GetItemById(itemId);
            if (itemData == null)
            {
                return 0;
            }

            if (!itemData.RemainingUses.HasValue)
            {
                return 0;
            }
            else
            {
                return itemData.RemainingUses.Value;
            }
        }

        //==Gun==
        public delegate void CraftCallBack(bool result, PlayFabGunData craftedGun);

        public static int CountOfGuns => PlayFabInventoryGuns.CountOfGuns;

        public static List<ItemInstance> GunUpgrades => PlayFabInventoryGunUpgrades.GunUpgrades;
        /// <summary>
        /// True when at least one gun upgrade instance is held.
        /// </summary>
        public static bool HasPerks => GunUpgrades.Count > 0;

        public static ItemInstance GetUpgrade(string instanceId)
        {
            return PlayFabInventoryGunUpgrades.GetUpgrade(instanceId);
        }

        //==Upadate==//
        public static void UpdateInventory(Action<bool> callBack = null)
        {
            PlayFabCtrl.CallBackWithPFEeeror callBackWithError = (result, error) =>
            {
                PlayFabBasicLoader.Instance.InventoryResult = result;
                if (callBack != null)
                {
                    callBack(result);
                }
            };

            UpdateInventory(true, callBackWithError);
        }

        /// <summary>
        /// Same as UpdateInventory, but skips the chest container refresh during the split.
        /// </summary>
        public static void UpdateInventoryWithoutChestContainers(Action<bool> callBack = null)
        {
            PlayFabCtrl.CallBackWithPFEeeror callBackWithError = (result, error) =>
            {
                PlayFabBasicLoader.Instance.InventoryResult = result;
                if (callBack != null)
                {
                    callBack(result);
                }
            };

            UpdateInventory(false, callBackWithError);
        }

        /// <summary>
        /// On success the snapshot is replaced first and split next, and only then are listeners
        /// and the callback notified, so handlers read already split data. The error argument
        /// passed to callBack is null on both paths; failures go to PlayFabErrorCtrl.onError
        /// instead.
        /// </summary>
        public static void UpdateInventory(bool updateChestContainers, PlayFabCtrl.CallBackWithPFEeeror callBack)
        {
            Action<GetUserInventoryResult> getUserInventorySuccess = (result) =>
            {
                _inventorySnapshot = result.Inventory;

                SplitInventory(updateChestContainers);

                if (onUpdateInventory != null)
                {
                    onUpdateInventory();
                }

                if (callBack != null)
                {
                    callBack(true, null);
                }
            };

            Action<PlayFabError> getUserInventoryFailed = (error) =>
            {
                PlayFabErrorCtrl.onError(error);

                if (callBack != null)
                {
                    callBack(false, null);
                }
            };

            PlayFabClientAPI.GetUserInventory(new GetUserInventoryRequest(), getUserInventorySuccess,
                getUserInventoryFailed);
        }

        /// <summary>
        /// Installs an inventory that is already in hand, with no server request, and marks the
        /// loader result as successful without invoking any per-call callback.
        /// </summary>
        public static void UpdateInventory(List<ItemInstance> items, bool updateChestContainers)
        {
            _inventorySnapshot = items;
            SplitInventory(updateChestContainers);
            PlayFabBasicLoader.Instance.InventoryResult = true;
            if (onUpdateInventory != null)
            {
                onUpdateInventory();
            }
        }

        /// <summary>
        /// Every splitter gets the same snapshot. Because the whole sequence shares one try block,
        /// an exception in one step skips all later steps and is only logged, and UpdateInventory
        /// still reports success.
        /// </summary>
        protected static void SplitInventory(bool updateChestContainers)
        {
            try
            {
                PlayFabInventoryGuns.SplitGuns(_inventorySnapshot);
                PlayFabInventoryGunUpgrades.SplitGunUpgrades(_inventorySnapshot);

                if (updateChestContainers)
                {
                    PlayFabChestsCtrl.UpdateChestContainersInfo();
                }

                PlayFabEmoticonesCtrl.SplitEmoticones(_inventorySnapshot);
                PlayFabCharacterCtrl.SplitAvailableCharacters(_inventorySnapshot);
                PlayFabPremiumCtrl.FindAndApplyPremiums();
                PlayFabInventoryConsumableItems.SplitItems(_inventorySnapshot);
                PlayFabInventoryClothes.SplitClothes(_inventorySnapshot);
            }
            catch (Exception e)
            {
                Debug.LogError("SplitInventory: " + e);
            }
        }

        //==Craft==
        public static void CraftGun(string gunName, CraftCallBack callBack)
        {
            PlayFabPurchaseCtrl.PurchaseCallBack purchaseCallBack = (result, items, error) =>
            {
                if (result && items != null && items.Count > 0)
                {
                    var gun = PlayFabInventoryGuns.GetGun(items[0].ItemInstanceId);
                    callBack?.Invoke(true, gun);
                }
                else
                {
                    callBack?.Invoke(false, default(PlayFabGunData));
                }
            };

            PlayFabPurchaseCtrl.PurchaseItem(PlayFabCatalogsCtrl.FindCatalogItem(gunName), purchaseCallBack);
        }

        //==Calibrate==
        public static void CalibratetGun(string gunClass, PlayFabInventoryGuns.CalibrateCallBack callBack)
        {
            var gunInstanceId = PlayFabInventoryGuns.GetGunInstanceId(gunClass);
            if (string.IsNullOrEmpty(gunInstanceId))
            {
                callBack.Invoke(false, default(PlayFabGunData));
                return;
            }

            PlayFabInventoryGuns.CalibratetGun(gunClass, callBack);
        }

        /// <summary>
        /// Ignores the bool result of ApplyCalibrateGun and always refreshes the inventory
        /// afterwards, then reports success only if the gun instance is present in the refreshed
        /// data.
        /// </summary>
        public static void ApplyCalibratetGun(string gunItemInstanceId, PlayFabInventoryCtrl.CraftCallBack callBack)
        {
            Action<bool> resultCallBack = result =>
            {
                UpdateInventory(inventoryResult =>
                {
                    if (inventoryResult)
                    {
                        try
                        {
                            if (PlayFabInventoryGuns.ContainsGun(gunItemInstanceId))
                            {
                                callBack?.Invoke(true, PlayFabInventoryGuns.GetGun(gunItemInstanceId));
                                return;
                            }
                            else
                            {
                                Debug.LogError("Cant find Calibrated gun in inventory! " + gunItemInstanceId);
                            }
                        }
                        catch (Exception e)
                        {
                            Debug.LogError("Calibrating error: " + e);
                        }
                    }

                    // Reached after a failed refresh, a missing gun or a caught exception; the gun
                    // is fetched again here for the failure callback.
                    callBack?.Invoke(false, PlayFabInventoryGuns.GetGun(gunItemInstanceId));
                });
            };

            PlayFabInventoryGuns.ApplyCalibrateGun(gunItemInstanceId, resultCallBack);
        }

        //==Character==//
        public static void UpdateCharacters(string[] charactersIds)
        {
            // Removes duplicate ids while keeping their first-seen order, so ["a","b","a"] is sent
            // as ["a","b"].
            List<string> processedCharactersIds = new List<string>();
            
            foreach (var characterId in charactersIds)
            {
                if (!processedCharactersIds.Contains(characterId))
                {
                    processedCharactersIds.Add(characterId);
                }
            }
            
            ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
            request.FunctionName = BUY_CHARACTERS_METHOD;
            request.SpecificRevision = 847;

            // Serialized as a JSON object with a single items array for the cloud script.
            request.FunctionParameter = new
            {
                items = processedCharactersIds.ToArray()
            };

            Action<ExecuteCloudScriptResult> callback = (result) =>
            {
                // The inventory is refreshed only when the script returns a JSON object; any other
                // result is ignored, and no caller callback exists either way.
                if (result.FunctionResult is JsonObject)
                {
                    PlayFabInventoryCtrl.UpdateInventory();
                }
            };

            Action<PlayFabError> errorCallback = (error) =>
            {
                Debug.LogError(error);
                PlayFabErrorCtrl.onError(error);
            };

            PlayFabClientAPI.ExecuteCloudScript(request, callback, errorCallback);
        }

        //==Gun Upgrades==//
        public static void UpgardeGun(string gunClass, string gradeItemInstanceId, int slotIndex, Action<bool> callBack)
        {
            // On success the caller's callback is passed on to UpdateInventory, so it fires only
            // after the snapshot is refreshed; user info is refreshed alongside it and does not
            // gate the callback.
            Action<bool> purchaseCallBack = (result) =>
            {
                if (result)
                {
                    UpdateInventory(callBack);
                    PlayFabUserInfoCtrl.UpdateUserInfo(null, true, true, false, false, false, false, false);
                }
                else if (callBack != null)
                {
                    callBack(false);
                }
            };

            var gunInstanceId = PlayFabInventoryGuns.GetGunInstanceId(gunClass);
            PlayFabInventoryGunUpgrades.UpgardeGun(gunInstanceId, gradeItemInstanceId, slotIndex, purchaseCallBack);
        }

        /// <summary>
        /// Same pattern as UpgardeGun: success refreshes the inventory before calling back, and
        /// failure calls back false at once.
        /// </summary>
        public static void CreateCollectibleItem(string partsItemId, Action<bool> callBack)
        {
            Action<bool> purchaseCallBack = (result) =>
            {
                if (result)
                {
                    UpdateInventory(callBack);
                }
                else if (callBack != null)
                {
                    callBack(false);
                }
            };

            PlayFabInventoryClothes.CreateCollectibleItem(partsItemId, purchaseCallBack);
        }

        /// <summary>
        /// Resolves the catalog item from the instance's catalog version and id; an unknown catalog
        /// item counts as no excess.
        /// </summary>
        public static bool HasExcessParts(ItemInstance itemInstance)
        {
            var catalogItem =
                PlayFabCatalogsCtrl.GetCatalogItem(itemInstance.CatalogVersion, itemInstance.ItemId);
            if (catalogItem == null)
            {
                return false;
            }

            return HasExcessParts(itemInstance, catalogItem);
        }
        
        public static bool HasExcessParts(CatalogItem catalogItem)
        {
            if (catalogItem == null)
            {
                return false;
            }

            // The player may not own the item yet, in which case this is null and only the parts
            // in production are counted.
            var inventoryItem = GetItemById(catalogItem.ItemId);
            return HasExcessParts(inventoryItem, catalogItem);
        }
        
        /// <summary>
        /// Adds owned RemainingUses to every workshop progress entry with the same item id and
        /// compares the sum with the catalog limit. For example, limit 10, 7 owned and 4 in
        /// production gives 11, which is over the limit. If an owned instance has null
        /// RemainingUses, the sum is null and the comparison yields false.
        /// </summary>
        private static bool HasExcessParts(ItemInstance itemInstance, CatalogItem catalogItem)
        {
            var catalogLimit = GetInventoryItemPartsLimit(catalogItem);
            var itemsInProduction = PlayFabWorkshopCtrl.PlayerData.Progress.Sum(item =>
                item.ItemId == catalogItem.ItemId ? item.Amount : 0);
            var totalAmount = (itemInstance == null ? 0 : itemInstance.RemainingUses) + itemsInProduction;
            var excess = totalAmount > catalogLimit;
            return excess;
        }
        
        /// <summary>
        /// With no MaxCountLimit entry the limit is int.MaxValue, so the item can never be in
        /// excess; a value that is not an integer makes int.Parse throw.
        /// </summary>
        public static int GetInventoryItemPartsLimit(CatalogItem catalogItem)
        {
            var customData = catalogItem.GetCustomData();
            if (!customData.ContainsKey("MaxCountLimit"))
            {
                return int.MaxValue;
            }
            
            var value = customData["MaxCountLimit"];
            return int.Parse(value as string ?? value.ToString());
        }

        //==free item==//
        public static bool IsHasFreeItem(string freeItemName)
        {
            var allUserReadOnlyData = PlayFabUserInfoCtrl.userReadOnlyData;
            if (allUserReadOnlyData.ContainsKey(ReadOnlyDataFreeItemsInfoKey))
            {
                var freeItemsInfo = PlayFabSimpleJson.DeserializeObject<JsonObject>(
                    allUserReadOnlyData[ReadOnlyDataFreeItemsInfoKey].Value);

                if (freeItemsInfo != null && freeItemsInfo.ContainsKey(PurchasingListKey))
                {
                    var purchasingsList = PlayFabSimpleJson.DeserializeObject<string[]>(
                        freeItemsInfo[PurchasingListKey].ToString());

                    if (purchasingsList != null && purchasingsList.Contains(freeItemName))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public static bool HasObsoleteItems()
        {
            return PlayFabInventoryObsoleteSaler.HasObsoleteItems();
        }

        public static void SellObsoleteItems(Action<bool> callBack)
        {
            PlayFabInventoryObsoleteSaler.SellObsoleteItems(callBack);
        }

        //==Old gun==//
        public static bool HasOldGunsForConvert()
        {
            return PlayFabInventoryGunsConverter.HasGunsToConvert();
        }

        public static void ConvertOldGuns(Action<bool> callBack)
        {
            PlayFabInventoryGunsConverter.ConvertGuns(callBack);
        }
    }
}
