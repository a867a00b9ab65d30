/*
 * Reads gun and clothes data from PlayFab inventory instances. PlayFabGunData turns an item's
 * custom data into stat ratios, durability, a perk slot count and the active perks. That data is
 * two JSON blobs stored under the GunData and GunPerksData keys, and durability and perk count
 * fall back to constants when absent. PlayFabInventoryClothes keeps the clothes instances from the
 * last snapshot for the logged-in user and raises onNewItems with any that were not there before.
 * It also asks the createItem CloudScript function to build an item and reports the outcome
 * through a bool callback.
 */
using Core;
using Core.GameLogic.Guns;
using System.Collections.Generic;
using System.Linq;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using System;
using UI.UGUI;
using UnityEngine;
using PlayfabModels = PlayFab.ClientModels;
using SolleTia.BackEnd.Inventory;
using ItemInstance = PlayFab.ClientModels.ItemInstance;

namespace SolleTia.BackEnd.Inventory
{
	/// <summary>
	/// Value type for one gun instance. Its properties have private setters and are filled only by
	/// the constructors and FillFromCustomData.
	/// </summary>
	public struct PlayFabGunData
	{
        public const int DEFAULT_PERKS_COUNT = 2;
        public const int DEFAULT_DURABILITY = 100;

        private const string CUSTOM_DATA_GUN_DATA = "GunData";

        private const string CUSTOM_DATA_DAMAGE = "damage";
        private const string CUSTOM_DATA_RELOADING = "reload";
        private const string CUSTOM_DATA_CLIP_SIZE = "clip";
        private const string CUSTOM_DATA_DURABILITY = "durability";

        private const string CUSTOM_DATA_GUN_PERKS_COUNT = "perksCount";
        private const string CUSTOM_DATA_GUN_PERKS_DATA = "GunPerksData";
        private const string CUSTOM_DATA_GUN_PERKS_NAMES = "N";
        private const string CUSTOM_DATA_GUN_PERKS_EXPIRATION = "E";

        /// <summary>
        /// Builds gun data from an already parsed GunData object with no perks JSON, so PerksCount
        /// becomes DEFAULT_PERKS_COUNT and ActivePerks is empty.
        /// </summary>
        public static PlayFabGunData CreateCalibrateGun(string InstanceId , string Id , JsonObject gunData)
        {
            var ret = new PlayFabGunData();
            ret.InstanceId = InstanceId;
            ret.ItemId = Id;

            ret.FillFromCustomData(gunData , null);
            return ret;
        }

        public string InstanceId { get; private set; }
		public string ItemId { get; private set; }

        public float DamageRatio { get; private set; }
        public float ClipSizeRatio { get; private set; }
        public float ReloadingRatio { get; private set; }

        public int Durability { get; private set; }

        public int PerksCount { get; private set; }

        public Models.PerkModel[] ActivePerks { get; private set; }

        /// <summary>
        /// Looked up from the shared config container by ItemId on every access; nothing is cached
        /// in the struct.
        /// </summary>
        public GunConfig GunConfig { get { return SharedSingletons.ConfigsContainer.GetConfig<GunConfig>(ItemId); } }

        public Core.PlayerGuns.GunPrototype GunPrototype { get { return GunManager.GetGun(ItemId); } }

        public PlayFabGunData(ItemInstance gunInstance)
		{
            // Assigning a fresh value first gives every property its zero default, as a struct
            // constructor needs before calling an instance method. Ratios whose keys are missing
            // therefore stay 0.
            this = new PlayFabGunData();

            InstanceId = gunInstance.ItemInstanceId;
            ItemId = gunInstance.ItemId;

            // Each blob is parsed only when CustomData exists and holds its key; otherwise null is
            // passed on and the defaults in FillFromCustomData apply.
            JsonObject gunData = (gunInstance.CustomData != null && gunInstance.CustomData.ContainsKey(CUSTOM_DATA_GUN_DATA)) ? JsonWrapper.DeserializeObject<JsonObject>(gunInstance.CustomData[CUSTOM_DATA_GUN_DATA]) : null;
            JsonObject gunPerksData = (gunInstance.CustomData != null && gunInstance.CustomData.ContainsKey(CUSTOM_DATA_GUN_PERKS_DATA)) ? JsonWrapper.DeserializeObject<JsonObject>(gunInstance.CustomData[CUSTOM_DATA_GUN_PERKS_DATA]) : null;

            FillFromCustomData(gunData, gunPerksData);
        }

		/// <summary>
		/// Builds gun data without custom data: all ratios are 1 and Durability is 0, not
		/// DEFAULT_DURABILITY.
		/// </summary>
		public PlayFabGunData(string playFabInstanceId, string itemId, int perksCount, Models.PerkModel[] activePerks)
		{
			InstanceId = playFabInstanceId;
			ItemId = itemId;
			PerksCount = perksCount;
			ActivePerks = activePerks;

			DamageRatio = 1.0f;
			ClipSizeRatio = 1.0f;
			ReloadingRatio = 1.0f;
			Durability = 0;
		}

        private void FillFromCustomData(JsonObject gunData, JsonObject gunPerksData)
        {
            // A null object is treated as empty, so durability still gets its default.
            if (gunData == null)
                gunData = new JsonObject();

            if (gunData.ContainsKey(CUSTOM_DATA_DAMAGE))
                DamageRatio = Convert.ToSingle(gunData[CUSTOM_DATA_DAMAGE]);

            if (gunData.ContainsKey(CUSTOM_DATA_RELOADING))
                ReloadingRatio = Convert.ToSingle(gunData[CUSTOM_DATA_RELOADING]);

            if (gunData.ContainsKey(CUSTOM_DATA_CLIP_SIZE))
                ClipSizeRatio = Convert.ToSingle(gunData[CUSTOM_DATA_CLIP_SIZE]);

            // Durability falls back to DEFAULT_DURABILITY (100) when its key is absent. The ratios
            // have no fallback and keep whatever value they already held.
            if (gunData.ContainsKey(CUSTOM_DATA_DURABILITY))
                Durability = Convert.ToInt32(gunData[CUSTOM_DATA_DURABILITY]);
            else
                Durability = DEFAULT_DURABILITY;

            // The perk count comes only from the perks JSON; without it the gun gets
            // DEFAULT_PERKS_COUNT (2).
            if (gunPerksData != null && gunPerksData.ContainsKey(CUSTOM_DATA_GUN_PERKS_COUNT))
                PerksCount = Convert.ToInt32(gunPerksData[CUSTOM_DATA_GUN_PERKS_COUNT]);
            else
                PerksCount = DEFAULT_PERKS_COUNT;

            ActivePerks = ParcePerks(gunPerksData);
        }

        /// <summary>
        /// Pairs the CUSTOM_DATA_GUN_PERKS_NAMES array with the CUSTOM_DATA_GUN_PERKS_EXPIRATION
        /// array by index. A missing, non-array or empty array yields an empty result rather than
        /// null.
        /// </summary>
        private Models.PerkModel[] ParcePerks(JsonObject jsonObject)
        {
            if (jsonObject == null || !jsonObject.ContainsKey(CUSTOM_DATA_GUN_PERKS_NAMES) || !jsonObject.ContainsKey(CUSTOM_DATA_GUN_PERKS_EXPIRATION))
                return new Models.PerkModel[0];

            JsonArray perkNames = jsonObject[CUSTOM_DATA_GUN_PERKS_NAMES] as JsonArray;
            JsonArray perkExpirationDate = jsonObject[CUSTOM_DATA_GUN_PERKS_EXPIRATION] as JsonArray;

            if (perkNames == null || perkExpirationDate == null || perkNames.Count <= 0 || perkExpirationDate.Count <= 0)
                return new Models.PerkModel[0];

            // Extra entries in the longer array are dropped. Example: three names and two
            // expirations give two perks.
            int loopCount = Mathf.Min(perkNames.Count, perkExpirationDate.Count);

            var perkModels = new List<Models.PerkModel>();

            for (int i = 0; i < loopCount; i++)
            {
                Models.PerkModel pm = new Models.PerkModel();

                pm.Name = Convert.ToString(perkNames[i]);
                // Expiration values are read as Java-style millisecond timestamps and converted to
                // DateTime.
                pm.expirationDate = PlayFabUtilities.ToDateTimeFromJavaMilliseconds(Convert.ToInt64(perkExpirationDate[i]));

                perkModels.Add(pm);
            }

            return perkModels.ToArray();
        }
    }

    /// <summary>
    /// Static tracker of clothes items that is reset whenever the logged-in PlayFab id changes.
    /// </summary>
    public class PlayFabInventoryClothes
    {
        public static Action<List<ItemInstance>> onNewItems;

        /// <summary> Currently availanle clothes </summary>
        private static Dictionary<string , PlayFab.ClientModels.ItemInstance> _availableClothes = new Dictionary<string, PlayFab.ClientModels.ItemInstance>();
        private static string _currentUserPlayFabId;

        /// <summary>
        /// Asks the createItem CloudScript function to create the item with the given id. It
        /// reports true only when the function result has status OK.
        /// </summary>
        public static void CreateCollectibleItem(string partsItemId, Action<bool> callBack)
        {
            var request = new ExecuteCloudScriptRequest()
            {
                FunctionName = "createItem",
                FunctionParameter = new { itemId = partsItemId }
            };

            Action<ExecuteCloudScriptResult> resultCallback = result =>
            {
                try
                {
                    // A result that is not a JsonObject throws on the next line and ends in the
                    // catch, which reports false.
                    var func_result = result.FunctionResult as JsonObject;
                    if (func_result["status"] as string == "OK")
                    {
                        UnityEngine.Debug.Log(result.FunctionResult);
                        callBack?.Invoke(true);
                    }
                    else
                    {
                        callBack?.Invoke(false);
                        UnityEngine.Debug.LogError(result.FunctionResult);
                    }
                }
                catch (Exception ex)
                {
                    callBack?.Invoke(false);
                    UnityEngine.Debug.LogError("CreateItem parse: " + result.FunctionResult + " || " + ex);
                    return;
                }
            };

            // Request errors report false and are passed to the shared PlayFab error handler.
            Action<PlayFabError> errorCallback = error =>
            {
                callBack?.Invoke(false);
                PlayFabErrorCtrl.onError(error);
            };

            PlayFabClientAPI.ExecuteCloudScript(request, resultCallback, errorCallback);
        }
        
        /// <summary>
        /// Rebuilds the clothes map from the given snapshot and reports instances missing from the
        /// previous one. Example: if the last snapshot held clothes A and B and this one holds B
        /// and C, onNewItems gets C and the map becomes B and C.
        /// </summary>
        public static void SplitClothes(List<ItemInstance> inventorySnapshot)
        {
            // Without a login the snapshot is ignored and the stored map stays as it was.
            if(!PlayFabCtrl.IsLogged)
                return;

            bool isNewUser = _currentUserPlayFabId != PlayFabCtrl.PlayFabId;
            // The first snapshot for a user is taken silently, so clothes the user already owns
            // are not reported as new.
            if (isNewUser)
            {
                _currentUserPlayFabId = PlayFabCtrl.PlayFabId;
                _availableClothes.Clear();
            }

            Dictionary<string, ItemInstance> newAvailableClothes = new Dictionary<string, ItemInstance>();
            List<ItemInstance> newFoundClothes = new List<ItemInstance>();

            foreach(var itemInstance in inventorySnapshot)
            {
                if (itemInstance.ItemClass != "clothes")
                    continue;
                
                // Add throws if the snapshot repeats an instance id.
                newAvailableClothes.Add(itemInstance.ItemInstanceId, itemInstance);

                if (!isNewUser && !_availableClothes.ContainsKey(itemInstance.ItemInstanceId))
                        newFoundClothes.Add(itemInstance);
            }

            // The map is replaced wholesale, so clothes gone from the snapshot drop out.
            _availableClothes = newAvailableClothes;

            if (newFoundClothes.Count > 0)
                onNewItems?.Invoke(newFoundClothes);
        }
    }
}
