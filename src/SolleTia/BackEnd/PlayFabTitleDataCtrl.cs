/*
 * Caches the game's PlayFab title data both as raw strings and as parsed objects. UpdateTitleData
 * fetches all keys, and HandleChanges keeps only keys that are new or whose value changed.
 * ProcessChangedValues stores those keys and pre-parses the ones listed in keysToCache. The
 * leveling, chips, upgrade and chest systems then reread the data, and only after that do the
 * caller's callback and OnTitleDataKeysUpdated fire. GetTitleDataValue<T> serves parsed objects,
 * parsing and caching a key on first use.
 */
namespace SolleTia.BackEnd
{
	using global::System;
	using global::System.Collections.Generic;
	using global::System.Linq;
	using global::PlayFab;
	using global::PlayFab.ClientModels;
	using global::PlayFab.Json;
	using UnityEngine;
	using Core.ClientMigration.Math;
	using Core.PlayFab.Structures;
	using Core.RegionSelector;
	using SolleTia.CharacterUpgrades;
	using Core.Shared.ChestsAndTokens;
	using UI.UGUI;
	using Debug = UnityEngine.Debug;

    public class PlayFabTitleDataCtrl : MonoBehaviour
	{
		/// <summary>
		/// Holds the diff from the latest update only. The same instance is passed to
		/// OnTitleDataKeysUpdated and cleared right after, so subscribers must copy anything they
		/// keep.
		/// </summary>
		static Dictionary<string, string> changedKeys = new Dictionary<string, string>();
		static Dictionary<string, string> titleData = new Dictionary<string, string>();
		static Dictionary<string, object> parsedTitleData = new Dictionary<string, object>();

		public static Action<Dictionary<string, string>> OnTitleDataKeysUpdated;

		/// <summary>
		/// Lists the keys parsed eagerly when they change, each with the type it is deserialized
		/// to. Other keys are parsed lazily on their first GetTitleDataValue&lt;T&gt; call.
		/// </summary>
		static Dictionary<string, Type> keysToCache = new Dictionary<string, Type>() 
		{
			{ "LevelsExperience", typeof(List<int>) },
			{ "ChipsLevelEx", typeof(List<int>) },
			{ "CharsUnlockLevels", typeof(List<int>) },
			{ "chipsInfo", typeof(JsonObject) },
			{ "upgradableItems", typeof(JsonObject) },
			{ "adsSettings", typeof(AdsSettings) },
			{ "SeasonsData", typeof(List<JsonObject>) },
			{ "DailyRewards", typeof(DailyRewardModel[]) },
			{ "regionsInfo", typeof(ServersRegionsInfo) },
			{ "inGamePopupsSettings", typeof(InGamePopupsSettings) },
			{ "skipEntitiesData", typeof(PlayFabSkipEntitiesData) },
			{ "unlockableItemsInfo", typeof(Dictionary<string, List<List<string>>>) }
		};
		
		public static void UpdateTitleData(Action<bool, string> callBack)
		{
			GetTitleDataRequest request = new GetTitleDataRequest();

			Action<GetTitleDataResult> successCallback = (GetTitleDataResult result) =>
			{
				UpdateTitleDataCommonPart(callBack, result.Data);
			};

			Action<PlayFabError> failCallback = (PlayFabError error) =>
			{
				PlayFabErrorCtrl.onError(error);
				callBack?.Invoke(false, error.ErrorMessage);
			};

			PlayFabClientAPI.GetTitleData(request, successCallback, failCallback);
		}

		/// <summary>
		/// Dependent systems update after the cache is refreshed and before the callback, so the
		/// callback and event handlers both see the updated systems.
		/// </summary>
		public static void UpdateTitleDataCommonPart(Action<bool, string> callBack, Dictionary<string, string> data)
        {
			HandleChanges(data);
			LevelingSystem.UpdateLevels();
			ChipsUpgradeSystem.UpdateChipsSystem();
			UpgradeItems.UpdateUpgradeSystem();
			TokensChestsController.UpdateUsersChestsInfo();
			if (callBack != null)
			{
				callBack.Invoke(true, null);
			}

			OnTitleDataKeysUpdated?.Invoke(changedKeys);
			changedKeys.Clear();
		}

		/// <summary>
		/// If the cached object has the wrong type for T, an error is logged and the raw string is
		/// parsed again as T, replacing the cache entry. A later call with the original type then
		/// reparses again. A missing key or a parse exception ends in a logged error and null.
		/// </summary>
		public static T GetTitleDataValue<T>(string key) where T : class
		{
			try
			{
				if (parsedTitleData.ContainsKey(key))
				{
					T titleDataValue = parsedTitleData[key] as T;
					if(titleDataValue != null)
					{
						return titleDataValue as T;
					}
					else
					{
						Debug.LogError("Выбран неправильный тип для парсинга " + key + ". Чек ит");
					}
                }

				if (titleData.ContainsKey(key))
				{
					T value = PlayFabSimpleJson.DeserializeObject<T>(titleData[key]);
					parsedTitleData[key] = value;
					return value;
				}
			}
			catch (Exception b)
			{
				Debug.LogError(b);
			}

			Debug.LogError("Не найдено распаршенное значение для ключа " + key);
			return null;
		}

		public static string GetTitleDataValue(string key)
		{
			if (!titleData.ContainsKey(key))
			{
				return null;
			}

			return titleData[key];
		}

		/// <summary>
		/// Debug builds check "minimalBuildVersion" and other builds check the release key. A
		/// missing key fails validation.
		/// </summary>
		public static bool ValidateVersion()
		{
			string keyToCheck = SettingsCtrl.CurrentBuildConfiguration() == SettingsCtrl.BuildConfiguration.Debug ? "minimalBuildVersion" : "minimalBuildVersionReliase";
			return titleData.ContainsKey(keyToCheck) && UnityHelpers.PlayfabExtensions.ValidateGameVersion(titleData[keyToCheck]);
		}

		static void HandleChanges(Dictionary<string, string> newData)
        {
            changedKeys.Clear();
            // Keys absent from newData stay in titleData as they were. Identical values are
            // skipped, so their parsed objects are not rebuilt.
            foreach (var newValuePair in newData)
            {
				if (titleData.ContainsKey(newValuePair.Key))
				{
					if (titleData[newValuePair.Key] != newValuePair.Value)
					{
						changedKeys.Add(newValuePair.Key, newValuePair.Value);
					}
                }
				else
				{
					changedKeys.Add(newValuePair.Key, newValuePair.Value);
                }
            }
            ProcessChangedValues(changedKeys);
        }

		static void ProcessChangedValues(Dictionary<string, string> changedEntries)
        {
			foreach (var changedEntry in changedEntries)
			{
				string key = changedEntry.Key;
				string value = changedEntry.Value;
				titleData[key] = value;
				if (keysToCache.ContainsKey(key))
				{
					Type cachedType = keysToCache[key];
					try
					{
						// A failed parse is logged and leaves any earlier parsed object for this
						// key in place, while titleData already holds the new string.
						parsedTitleData[key] = PlayFabSimpleJson.DeserializeObject(value, cachedType);
					}
					catch (Exception e)
					{
						Debug.LogError(e);
					}
				}
			}
        }
    }
}
