/*
 * Keeps an in-memory cache of PlayFab catalogs, keyed by catalog version, along with each item's
 * parsed CustomData JSON and an index of items by ItemClass. UpdateAllCatalogs requests three
 * catalogs through UpdateCatalog. Each successful response stores its list, parses custom data,
 * adds to the class index, then notifies the caller and onUpdateCatalog subscribers. The lookup
 * methods only see catalogs that have already arrived. Custom data is parsed once per ItemId and
 * reused across refreshes.
 */
using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;

namespace SolleTia.BackEnd
{
    public static class PlayFabCatalogsCtrl
    {
        public static Action<string> onUpdateCatalog;

        /// <summary>
        /// Maps the numeric string keys "0" to "3" to the four catalog names declared below.
        /// </summary>
        public static Dictionary<string, string> CatalogsDictionary = new Dictionary<string, string>
        {
            {"0", PlayFabCatalogsCtrl.CATALOG_DEFAULT},
            {"1", PlayFabCatalogsCtrl.CATALOG_CHALLENGES},
            {"2", PlayFabCatalogsCtrl.CATALOG_CHESTS},
            {"3", PlayFabCatalogsCtrl.CATALOG_SEASON_REWARDS}
        };
        
        public static string PURCHASE_ITEM_ID_PATTERN = "solletia.flex.su.";
        public const string CATALOG_DEFAULT = "5";
        public const string CATALOG_CHESTS = "chests";
        public const string CATALOG_CHALLENGES = "challenge";
        public const string CATALOG_SEASON_REWARDS = "SeasonRewards";

        public const string CUSTOM_DATA_CODE_MIN_VERSION = "MinVersion";
        
        /// <summary>
        /// Holds the latest item list per catalog name; each successful fetch replaces that
        /// catalog's entry whole.
        /// </summary>
        private static Dictionary<string, List<CatalogItem>> catalogs = new Dictionary<string, List<CatalogItem>>();
        /// <summary>
        /// Parsed CustomData per ItemId, shared by all catalogs, so an ItemId that appears in two
        /// catalogs keeps whichever parse came first.
        /// </summary>
        private static Dictionary<string, JsonObject> customDatas = new Dictionary<string, JsonObject>();
        private static Dictionary<string, List<CatalogItem>> itemsByClasses = new Dictionary<string, List<CatalogItem>>();

        public static List<CatalogItem> GetCatalog(string catalogName = CATALOG_DEFAULT)
        {
            if (catalogs.ContainsKey(catalogName))
            {
                return catalogs[catalogName];
            }
            return new List<CatalogItem>();
        }

        /// <summary>
        /// Returns the cached JSON if present, otherwise parses and caches it. It returns null for
        /// a null item, an empty ItemId, empty CustomData or a parse failure.
        /// </summary>
        public static JsonObject GetCustomData(this CatalogItem catalogItem)
        {
            if (string.IsNullOrEmpty(catalogItem?.ItemId))
            {
                return null;
            }
            if (customDatas.ContainsKey(catalogItem.ItemId))
            {
                return customDatas[catalogItem.ItemId];
            }
            return TryParseCustomData(catalogItem);
        }

        /// <summary>
        /// The counter is captured by the lambda, so true fires only on the third success. Any
        /// failure reports false at once, so two successes and one failure give a single false and
        /// never a true.
        /// </summary>
        public static void UpdateAllCatalogs(Action<bool> callBack = null, string[] catalogNames = null)
        {
            var countOfCallBacks = 0;
            Action<bool> cbSum = catalogsResult =>
            {
                if (!catalogsResult)
                {
                    PlayFabBasicLoader.Instance.CatalogResult = false;
                    callBack?.Invoke(false);
                    return;
                }
                
                countOfCallBacks++;
                if (countOfCallBacks >= 3)
                {
                    PlayFabBasicLoader.Instance.CatalogResult = true;
                    callBack?.Invoke(true);
                }
            };
            
            // Clearing here lets the three responses rebuild the class index from scratch; a
            // standalone UpdateCatalog call adds to whatever the index already holds.
            itemsByClasses.Clear();
            
            UpdateCatalog(CATALOG_DEFAULT, cbSum);
            UpdateCatalog(CATALOG_CHESTS, cbSum);
            UpdateCatalog(CATALOG_CHALLENGES, cbSum);
        }

        public static void UpdateCatalog(string catalogName = CATALOG_DEFAULT, Action<bool> callBack = null)
        {
            void UpdateCatalogRequestCallBack(GetCatalogItemsResult result)
            {
                // The list is stored before either callback runs, so handlers reading GetCatalog
                // or GetCatalogItemsByClass already see the new data.
                catalogs[catalogName] = result.Catalog;
                SaveCustomDatas(result.Catalog);
                FillItemsByClasses(result.Catalog);
                callBack?.Invoke(true);
                onUpdateCatalog?.Invoke(catalogName);
            }

            void OnFailReceivingCatalog(PlayFabError error)
            {
                Debug.LogError("Update Catalog ERROR: " + error.ErrorMessage);
                PlayFabErrorCtrl.onError(error);
                callBack?.Invoke(false);
            }
            
            // The catalog name is sent as PlayFab's CatalogVersion, which is how the named
            // catalogs are selected.
            var request = new GetCatalogItemsRequest { CatalogVersion = catalogName };
            PlayFabClientAPI.GetCatalogItems(request, UpdateCatalogRequestCallBack, OnFailReceivingCatalog);
        }
        
        public static CatalogItem GetCatalogItem(string catalog, string itemId)
        {
            foreach (var item in GetCatalog(catalog))
            {
                if (item.ItemId == itemId)
                {
                    return item;
                }
            }
            return null;
        }
        
        /// <summary>
        /// Searches catalogs in dictionary key order and returns the first match, so an ItemId
        /// present in several catalogs resolves to whichever is met first.
        /// </summary>
        public static CatalogItem FindCatalogItem(string itemId)
        {
            foreach (var keyCatalog in new List<string>(catalogs.Keys))
            {
                foreach (var item in catalogs[keyCatalog])
                {
                    if (item.ItemId == itemId)
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null rather than an empty list for an unknown class, and hands back the live
        /// index list.
        /// </summary>
        public static List<CatalogItem> GetCatalogItemsByClass(string itemClass)
        {
            if (!itemsByClasses.ContainsKey(itemClass))
            {
                return null;
            }
            return itemsByClasses[itemClass];
        }

        public static CatalogItem FindCatalogItem(string itemId, string catalogId)
        {
            if (!catalogs.ContainsKey(catalogId))
            {
                return null;
            }

            foreach (var item in catalogs[catalogId])
            {
                if (item.ItemId == itemId)
                {
                    return item;
                }
            }
            return null;
        }

        private static void SaveCustomDatas(List<CatalogItem> catalogItems)
        {
            foreach (var catalogItem in catalogItems)
            {
                // Skipping known ids keeps customDatas.Add from throwing on a duplicate key. It
                // also means changed CustomData from a later fetch is not re-parsed.
                if (customDatas.ContainsKey(catalogItem.ItemId))
                {
                    continue;
                }
                TryParseCustomData(catalogItem);
            }
        }

        private static JsonObject TryParseCustomData(CatalogItem catalogItem)
        {
            if (string.IsNullOrEmpty(catalogItem?.CustomData))
            {
                return null;
            }
            
            try
            {
                var jsonObject = PlayFabSimpleJson.DeserializeObject<JsonObject>(catalogItem.CustomData);
                customDatas.Add(catalogItem.ItemId, jsonObject);

                return jsonObject;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }

            return null;
        }

        private static void FillItemsByClasses(List<CatalogItem> catalogItems)
        {
            foreach (var catalogItem in catalogItems)
            {
                // Items with no ItemClass are left out of the class index, though they remain in
                // their catalog list.
                if(catalogItem == null || catalogItem.ItemClass == null) continue;
                
                if (!itemsByClasses.ContainsKey(catalogItem.ItemClass))
                {
                    itemsByClasses[catalogItem.ItemClass] = new List<CatalogItem>();
                }
                itemsByClasses[catalogItem.ItemClass].Add(catalogItem);
            }
        }
    }
}
