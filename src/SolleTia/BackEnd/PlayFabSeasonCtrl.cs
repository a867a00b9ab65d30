/*
 * Tracks the signed-in player's ranked-season progress and decides when season rewards are due.
 * UpdateSeasonStats fills the static properties from the player's read-only "SeasonStats" JSON.
 * CheckPlayerSeasonState and GetCurrentSeasonIndex compare the stored season id with the
 * "SeasonsData" title-data list, using PlayFabCtrl.ServerTime as the clock. ClaimSeasonRewards
 * runs the "claimSeasonRewards" cloud script; on success it moves the stored season id forward,
 * resets the counters and saves a reward summary in PlayerPrefs. A LastPlayerSeasonId of -1 means
 * no season data is loaded, and CheckPlayerSeasonState then returns false.
 */
namespace SolleTia.BackEnd
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	public static class PlayFabSeasonCtrl
	{
		/// <summary>
		/// Becomes true only after all three season fields were parsed from "SeasonStats". It is
		/// reset to false on logout and at the start of each update.
		/// </summary>
		public static bool PlayerSeasonDataFetched { get; private set; }
		public static int SeasonMaxRankAchieved { get; private set; } = -1;
		public static int LastPlayerSeasonId { get; private set; }
		public static int SeasonRankedMatchPlayed { get; private set; }

		/// <summary>
		/// Appending the PlayFab id gives each account its own PlayerPrefs entry, so the key
		/// follows whichever PlayFabId is current when it is built.
		/// </summary>
		public static string SeasonRewardsPlayerPrefsKey() 
			=> "SeasonRewardsInfo" + PlayFabCtrl.PlayFabId;

		public static void OnLogOut()
		{
			PlayerSeasonDataFetched = false;
            SeasonMaxRankAchieved = 0;
            SeasonRankedMatchPlayed = 0;
            // -1 makes CheckPlayerSeasonState return false until fresh stats are loaded.
            LastPlayerSeasonId = -1;
        }

        public static void UpdateSeasonStats()
        {
            // Resetting first means a missing key or a parse failure leaves no season data, rather
            // than the values from the previous load.
            PlayerSeasonDataFetched = false;
			SeasonRankedMatchPlayed = 0;
			SeasonMaxRankAchieved = 0;
			LastPlayerSeasonId = -1;

			if (PlayFabUserInfoCtrl.userReadOnlyData.ContainsKey("SeasonStats"))
			{
				try
				{
					// The stored value is a JSON object string. If any lookup or conversion below
					// throws, fields assigned before it keep their new values, but
					// PlayerSeasonDataFetched stays false because it is set last.
					var dataObject = PlayFab.Json.JsonWrapper.DeserializeObject<PlayFab.Json.JsonObject>(
						PlayFabUserInfoCtrl.userReadOnlyData["SeasonStats"].Value);

					SeasonRankedMatchPlayed = Convert.ToInt32(dataObject["rankedGamesCount"]);
					SeasonMaxRankAchieved = Convert.ToInt32(dataObject["maxRank"]);
					LastPlayerSeasonId = Convert.ToInt32(dataObject["seasonIndex"]);
					PlayerSeasonDataFetched = true;
				}
				catch (Exception e)
				{
					Core.Debug.LogErrorPlayFab($"{nameof(UpdateSeasonStats)} Errror! " + e);
				}
			}
		}

		/// <summary>
		/// Returns true when rewards should be claimed. That happens when the entry whose
		/// [startDate, endDate) window holds server time has an id different from the stored one,
		/// or when the stored season's entry has already ended. Entries are scanned in order and
		/// the first active one decides. Example: stored id 3 with active entry id 4 gives true;
		/// stored id 4 with active id 4 gives false. If server time equals a season's endDate
		/// exactly, neither branch matches and scanning continues.
		/// </summary>
		public static bool CheckPlayerSeasonState()
        {
            if (LastPlayerSeasonId != -1 && PlayFabCtrl.IsLogged)
            {
                List<PlayFab.Json.JsonObject> seasonSettings = PlayFabTitleDataCtrl.GetTitleDataValue<List<PlayFab.Json.JsonObject>>("SeasonsData");
                if (seasonSettings != null)
                {
					for (int i = 0; i < seasonSettings.Count; i++)
                    {
                        PlayFab.Json.JsonObject season = seasonSettings[i];
						int seasonId = Convert.ToInt32(season["id"]);
						// Title data holds Unix epoch milliseconds, so 86400000 becomes one day
						// after midnight at the epoch. The result is compared directly with
						// ServerTime.
						DateTime startDate = new DateTime(1970, 1, 1) + TimeSpan.FromMilliseconds(Convert.ToDouble(season["startDate"]));
						DateTime endDate = new DateTime(1970, 1, 1) + TimeSpan.FromMilliseconds(Convert.ToDouble(season["endDate"]));
						DateTime serverTime = PlayFabCtrl.ServerTime;
						if (startDate <= serverTime && serverTime < endDate)
						{
							//this is actual season for now!
							//check if its next season
							return LastPlayerSeasonId != seasonId;
						}
						else if (seasonId == LastPlayerSeasonId && serverTime > endDate)
						{
							//our season is ended, time to claim rewards!
							return true;
						}
					}
                }
            }

            return false;
        }

		/// <summary>
		/// Returns the id of the first entry active at server time. If none is active, the loop
		/// reaches the final entry and returns its id. Example: ids [1, 2] with neither active
		/// returns 2. Returns null when not logged in, when "SeasonsData" is absent, or when the
		/// list is empty.
		/// </summary>
		public static int? GetCurrentSeasonIndex()
		{
			//BEWARE into client strange mechanic: active season always last in titledata or whole season array is empty
			//if season array empty - there is no active season!
			if (PlayFabCtrl.IsLogged)
			{
				List<PlayFab.Json.JsonObject> seasonSettings = PlayFabTitleDataCtrl.GetTitleDataValue<List<PlayFab.Json.JsonObject>>("SeasonsData");
				if (seasonSettings != null)
				{
					for (int i = 0; i < seasonSettings.Count; i++)
					{
						PlayFab.Json.JsonObject season = seasonSettings[i];
						int seasonId = Convert.ToInt32(season["id"]);
						DateTime startDate = new DateTime(1970, 1, 1) + TimeSpan.FromMilliseconds(Convert.ToDouble(season["startDate"]));
						DateTime endDate = new DateTime(1970, 1, 1) + TimeSpan.FromMilliseconds(Convert.ToDouble(season["endDate"]));
						DateTime serverTime = PlayFabCtrl.ServerTime;
						if (startDate <= serverTime && serverTime < endDate)
						{
							//this is actual season for now!
							return seasonId;
						}
						else if (i == seasonSettings.Count - 1)
						{
							//make sure what we take actual last season, not some error
							return seasonId;
						}
					}
				}
			}

			return null;
		}

		public static DateTime CurrentSeasonStartDate() => CurrentSeasonDate("startDate");
		public static DateTime CurrentSeasonEndDate() => CurrentSeasonDate("endDate");

		/// <summary>
		/// dateType is used directly as the JSON field name, so the two wrappers above pass only
		/// "startDate" or "endDate". The chosen field is converted from epoch milliseconds.
		/// </summary>
		static DateTime CurrentSeasonDate(string dateType)
		{
			// The value returned here is a season id, so the entry is looked up by its "id" field
			// in "SeasonsData".
			int? index = GetCurrentSeasonIndex();
			if (index.HasValue)
			{
				List<PlayFab.Json.JsonObject> seasonSettings = PlayFabTitleDataCtrl.GetTitleDataValue<List<PlayFab.Json.JsonObject>>("SeasonsData");
				// DateTime.MinValue is the "no season" result.
				if (seasonSettings != null)
				{
					foreach (PlayFab.Json.JsonObject season in seasonSettings)
					{
						if (Convert.ToInt32(season["id"]) == index.Value)
						{
							return new DateTime(1970, 1, 1) + TimeSpan.FromMilliseconds(Convert.ToDouble(season[dateType]));
						}
					}
				}
			}

			return DateTime.MinValue;
		}

		/// <summary>
		/// Asks the "claimSeasonRewards" cloud script to grant rewards for the finished season. On
		/// success the callback receives true with the granted item ids. It receives false with
		/// null items for an unexpected status, a parse error or a request failure.
		/// </summary>
		public static void ClaimSeasonRewards(PlayFabCtrl.CallbackSeasonRewards callBack = null)
        {
            PlayFab.ClientModels.ExecuteCloudScriptRequest request =
                    new PlayFab.ClientModels.ExecuteCloudScriptRequest()
                    {
                        FunctionName = "claimSeasonRewards",
                        FunctionParameter = new { }
                    };

            Action<PlayFab.ClientModels.ExecuteCloudScriptResult> claimSeasonRewardsSuccessCallback = (PlayFab.ClientModels.ExecuteCloudScriptResult result) =>
            {
                try
                {
                    var data = result.FunctionResult as PlayFab.Json.JsonObject;

                    // Any status other than "SEASON_REWARDS_GRANTED" counts as failure and leaves
                    // the local season state untouched.
                    if (data["status"] as string == "SEASON_REWARDS_GRANTED")
					{
						// The counters are zeroed because the player now belongs to the season id
						// returned by the server, and CheckPlayerSeasonState compares against that
						// id from here on.
						LastPlayerSeasonId = Convert.ToInt32(data["currentSeason"] as string);
						SeasonMaxRankAchieved = 0;
                        SeasonRankedMatchPlayed = 0;
                        // grantedItems arrives as a JSON-encoded string list. It is decoded here
                        // for the callback and stored unchanged in the summary below.
                        var itemIds = PlayFab.Json.JsonWrapper.DeserializeObject<List<string>>(data["grantedItems"] as string);

                        Dictionary<string, string> seasonRewardsInfo = new Dictionary<string, string>()
                        {
                            { "finishedSeasonIndex", data["finishedSeasonIndex"].ToString() },
                            { "maxRankAchieved", data["maxRankAchieved"].ToString() },
                            { "grantedItems", data["grantedItems"] as string },
                        };

                        var dataString = PlayFab.Json.JsonWrapper.SerializeObject(seasonRewardsInfo);

						// The summary is kept under the per-player key so it persists beyond this
						// callback.
						PlayerPrefs.SetString(SeasonRewardsPlayerPrefsKey(), dataString);
						callBack?.Invoke(true, null, itemIds);
                        PlayFabErrorCtrl.AddDebugMessage(result.FunctionResult.ToString());
                        
                        PlayFabUserInfoCtrl.UpdateStatistics(null);
                    }
                    else
                    {
                        callBack?.Invoke(false, null, null);
                        Core.Debug.LogErrorPlayFab(result.FunctionResult);
                    }
                }
                catch (Exception e)
                {
                    callBack?.Invoke(false, null, null);
                    Core.Debug.LogErrorPlayFab("getCurrentSeasonInfo parse: " + result.FunctionResult + " || " + e);
                }
            };
            Action<PlayFab.PlayFabError> claimSeasonRewardsFailCallback = (PlayFab.PlayFabError error) =>
            {
                callBack?.Invoke(false, null, null);
                PlayFabErrorCtrl.onError(error);
            };

            PlayFab.PlayFabClientAPI.ExecuteCloudScript(request, claimSeasonRewardsSuccessCallback, claimSeasonRewardsFailCallback);
        }
	}
}
