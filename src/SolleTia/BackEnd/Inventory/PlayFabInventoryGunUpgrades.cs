/*
 * Caches the player's gun upgrade items and applies one to a gun slot through CloudScript.
 * SplitGunUpgrades rebuilds the list from an inventory snapshot, keeping only items of class
 * "GunPerk". UpgardeGun sends the gun, the upgrade and the slot to the upgradeGun function. On an
 * "OK" status it removes the spent upgrade from the list and reports its price, taken from
 * CalculatePrice, to analytics.
 */
using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.Json;
using PlayFab.ClientModels;
using UnityEngine;
using UI.UGUI;

namespace SolleTia.BackEnd.Inventory
{
    public static class PlayFabInventoryGunUpgrades
    {
        public const string PRICE = "Price";

        public static List<ItemInstance> GunUpgrades
        {
            get
            {
                return gunUpgrades;
            }
        }

        /// <summary>
        /// Searches by instance id, not by catalog ItemId; a miss gives null.
        /// </summary>
        public static ItemInstance GetUpgrade(string instanceId)
        {
            foreach (ItemInstance item in gunUpgrades)
            {
                if (item.ItemInstanceId == instanceId)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Replaces the list entirely, so an empty snapshot leaves no upgrades cached.
        /// </summary>
        public static void SplitGunUpgrades(List<ItemInstance> inventorySnapshot)
        {
            gunUpgrades.Clear();

            foreach (ItemInstance item in inventorySnapshot)
            {
                if (ValidateGunUpgrade(item))
                {
                    gunUpgrades.Add(item);
                }
            }
        }

        /// <summary>
        /// An empty gun id fails at once without sending a request. The upgrade is looked up
        /// through PlayFabInventoryCtrl before the request goes out, for use in the analytics
        /// report.
        /// </summary>
        public static void UpgardeGun(string gunItemInstanceId, string gradeItemInstanceId, int slotIndex, System.Action<bool> callBack)
        {
            ItemInstance gradeInctance = PlayFabInventoryCtrl.GetUpgrade(gradeItemInstanceId);

            if (string.IsNullOrEmpty(gunItemInstanceId))
            {
                if (callBack != null)
                {
                    callBack.Invoke(false);
                }

                return;
            }

            ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
            request.FunctionName = "upgradeGun";
            request.SpecificRevision = 847;///STOP DONT CHANGE IT
            request.FunctionParameter = new
            {
                gun = gunItemInstanceId,
                upgrade = gradeItemInstanceId,
                slot = slotIndex,
            };

            Action<ExecuteCloudScriptResult> rfrgrg = delegate (ExecuteCloudScriptResult result)
            {
                // Any exception while reading the result, such as a null or non-object
                // FunctionResult, reports false and logs the raw result.
                try
                {
                    var json = result.FunctionResult as JsonObject;
                    if (json["status"] as string == "OK")
                    {
                        // Analytics has its own try, so a failure there does not turn a successful
                        // upgrade into a false result.
                        try
                        {
                            Core.Metrica.Metrica.ReportEventSoftCurrency(-CalculatePrice(gradeInctance.ItemId), gradeInctance.ItemId, Core.Metrica.Metrica.CurrencyCategory.CALIBRATE, new string[] { "Calibrate/Upgrade", PlayFabInventoryGuns.GetGun(gunItemInstanceId).GunConfig?.PlayFabId });
                        }
                        catch (Exception metricaException)
                        {
                            Debug.LogError("UpgardeGun analytics: " + metricaException);
                        }

                        // Removes only the first cached entry with this instance id; the loop
                        // stops right after it.
                        for (int i = 0; i < gunUpgrades.Count; i++)
                        {
                            if (gunUpgrades[i].ItemInstanceId == gradeItemInstanceId)
                            {
                                gunUpgrades.RemoveAt(i);
                                i--;
                                break;
                            }
                        }

                        if (callBack != null)
                        {
                            callBack.Invoke(true);
                        }
                    }
                    else
                    {
                        if (callBack != null)
                        {
                            callBack.Invoke(false);
                        }
                        Debug.LogError(result.FunctionResult);
                    }
                }
                catch (Exception eee)
                {
                    if (callBack != null)
                    {
                        callBack.Invoke(false);
                    }

                    Debug.LogError("UpgardeGun parse: " + result.FunctionResult + " || " + eee);
                }
            };
            // A failed request reports false first and then goes to the shared error handler.
            Action<PlayFabError> lll = delegate (PlayFabError error)
            {
                if (callBack != null)
                {
                    callBack.Invoke(false);
                }

                PlayFabErrorCtrl.onError(error);
            };
            PlayFabClientAPI.ExecuteCloudScript(request, rfrgrg, lll);
        }

        private static bool ValidateGunUpgrade(ItemInstance item)
        {
            if (item == null)
            {
                return false;
            }

            // Only items whose class is exactly "GunPerk" count as upgrades.
            if (item.ItemClass != "GunPerk")
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the Price custom-data field of the upgrade in catalog "chests". A missing catalog
        /// item or missing custom data gives 0.
        /// </summary>
        public static int CalculatePrice(string UpgradeItemId)
        {
            CatalogItem catalogItem = PlayFabCatalogsCtrl.GetCatalogItem("chests", UpgradeItemId);

            if (catalogItem == null)
            {
                return 0;
            }

            JsonObject json = catalogItem.GetCustomData();

            if (json == null)
            {
                return 0;
            }

            return Convert.ToInt32(json[PRICE]);
        }

        private static List<ItemInstance> gunUpgrades = new List<ItemInstance>();

    }
}
