/*
 * Holds the signed-in player's PlayFab state in static fields and refreshes it through PlayFab
 * client calls: currency balances, read-only and private user data, profile, locations, level and
 * statistics. UpdateUserInfo is the main path. One combined-info request fills these caches and
 * passes parts on to the title data, season, inventory and equipment controllers. It then calls
 * BuyLevelSavely, which asks the buyLevels cloud script to turn experience currency into levels
 * before the caller's callback runs. Private data lives in PlayFabBasicLoader's
 * userDataDictionary, which UpdatePrivateData replaces and UpdatePrivateDataKeys merges into, and
 * listeners learn of changes through the static Action events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using Newtonsoft.Json;
using static Core.Debug;
using Core.Metrica;
using Network.Logins;
using Core.PlayFab.Structures;
using UI;
using UnityHelpers;
using UI.UGUI;


namespace SolleTia.BackEnd
{
    public class PlayFabUserInfoCtrl : MonoBehaviour
    {
        /// <summary>
        /// Balances keyed by currency code. Each currency refresh in UpdateUserInfo replaces the
        /// whole dictionary; other code reads it through GetCurrency and the level helpers.
        /// </summary>
        private static Dictionary<string, int> userCurrencyBalances = new Dictionary<string, int>();

        /// <summary>
        /// Read-only user data from the last combined-info request that asked for it.
        /// RecalculateLevel reads the level entry from here, and logout clears it.
        /// </summary>
        public static Dictionary<string, UserDataRecord> userReadOnlyData { get; private set; } = new Dictionary<string, UserDataRecord>();

        /// <summary>
        /// Returns 0 for a null or empty code, or for a code absent from the cached balances, so
        /// callers never hit a missing-key exception.
        /// </summary>
        public static int GetCurrency(string currencyName)
        {
            return string.IsNullOrEmpty(currencyName) || !userCurrencyBalances.ContainsKey(currencyName) ? 0 : userCurrencyBalances[currencyName];
        }
        public static bool ValidateCurrency(string currencyName, int currencyAmount)
        {
            return GetCurrency(currencyName) >= currencyAmount;
        }
        /// <summary>
        /// Shortfall of the cached balance against an amount. With 50 needed and 30 held it returns
        /// 20; zero or a negative result means the balance covers it.
        /// </summary>
        public static int GetCurrencyMistmatch(string currencyName, int currencyAmount)
        {
            return currencyAmount - GetCurrency(currencyName);
        }

        /// <summary>
        /// Raised after a currency refresh or a local UpdateCurrency adjustment; subscribers read
        /// the new values through GetCurrency.
        /// </summary>
        public static System.Action onUpdateCurrency;
        public static System.Action onUpdateReadOnlyData;
        /// <summary>
        /// Raised after the loader's private data dictionary has been replaced or merged into.
        /// </summary>
        public static System.Action onUpdatePrivateData;

        #region Profile

        /// <summary>
        /// Profile from the last request that had GetPlayerProfile set, which UpdateUserInfo ties
        /// to updateCurrency; null after logout.
        /// </summary>
        public static PlayerProfileModel userPayload { get; private set; }

        static List<LocationModel> locations = new List<LocationModel>();
        public static  List<LocationModel> Locations
        {
            get => locations;
            // A null or empty list is ignored, so an empty server response keeps the previously
            // known locations.
            set
            {
                if (value == null || value.Count == 0)
                {
                    return;
                }

                locations = value;
            }
        }

        /// <summary>
        /// Hooks logout so the read-only data and profile are cleared; this happens only if an
        /// instance of the component is started in a scene.
        /// </summary>
        private void Start()
        {
            PlayFabLoginCtrl.onLogOut += OnLogOut;
        }

        void OnLogOut()
        {
            userReadOnlyData.Clear();
            userPayload = null;
        }

        /// <summary>
        /// Builds one GetPlayerCombinedInfo request from the flags and routes each payload part to
        /// its cache or controller. Success goes on to BuyLevelSavely before callBack runs. Failure
        /// reports false and marks the loader's user info result false without running
        /// BuyLevelSavely. updateChestContainers is only forwarded to the inventory update.
        /// </summary>
        public static void UpdateUserInfo(System.Action<bool> callBack = null, bool updateCurrency = true, bool updateReadOnlyData = true, bool updateInventoryInfo = false
            , bool updateChestContainers = false, bool loadPrivateData = false, bool updateEquip = false, bool loadTitleData = false)
        {
            // Profile data is requested only together with currency, so calls that skip currency
            // leave userPayload untouched.
            bool updateProfileInfo = updateCurrency;

            GetPlayerCombinedInfoRequest request = new GetPlayerCombinedInfoRequest();

            request.InfoRequestParameters = new GetPlayerCombinedInfoRequestParams();
            request.InfoRequestParameters.GetUserVirtualCurrency = updateCurrency;
            request.InfoRequestParameters.GetUserReadOnlyData = updateReadOnlyData;
            request.InfoRequestParameters.GetPlayerProfile = updateProfileInfo;
            request.InfoRequestParameters.GetUserInventory = updateInventoryInfo;
            request.InfoRequestParameters.GetUserData = loadPrivateData;
            request.InfoRequestParameters.GetTitleData = loadTitleData;

            request.PlayFabId = PlayFabCtrl.PlayFabId;

            var playerProfileConstraints = new PlayerProfileViewConstraints();

            // Locations are included in the profile only when the view constraints ask for them.
            playerProfileConstraints.ShowLocations = true;
            request.InfoRequestParameters.ProfileConstraints = playerProfileConstraints;

            PlayFabClientAPI.GetPlayerCombinedInfo(request, (GetPlayerCombinedInfoResult result) =>
            {
                if (result?.InfoResultPayload?.PlayerProfile?.Locations != null)
                {
                    Locations = result.InfoResultPayload.PlayerProfile.Locations;
                }

                if (loadTitleData)
                {
                    // TitleData is present only because the request set GetTitleData from the same
                    // flag.
                    PlayFabTitleDataCtrl.UpdateTitleDataCommonPart(null, result.InfoResultPayload.TitleData);
                }

                if (updateReadOnlyData)
                {
                    if (result?.InfoResultPayload?.UserReadOnlyData != null)
                    {
                        userReadOnlyData = result.InfoResultPayload.UserReadOnlyData;
                    }
                    // Runs even when no read-only data came back, in which case the previous
                    // dictionary is used. The level set here is compared with the experience
                    // balance later in BuyLevelSavely.
                    RecalculateLevel();
                    PlayFabSeasonCtrl.UpdateSeasonStats();
                    if(onUpdateReadOnlyData != null) onUpdateReadOnlyData();
                }
                if (updateCurrency)
                {
                    // Replaces the whole balance dictionary, so codes missing from the response
                    // read as 0 afterwards.
                    userCurrencyBalances = result.InfoResultPayload.UserVirtualCurrency;
                    if(onUpdateCurrency != null) onUpdateCurrency();
                }
                if (updateProfileInfo) 
                {
                    userPayload = result.InfoResultPayload.PlayerProfile;
                }

                if (updateInventoryInfo)
                {
                    PlayFabInventoryCtrl.UpdateInventory(result.InfoResultPayload.UserInventory, updateChestContainers);
                }
                if (loadPrivateData)
                {
                    UpdatePrivateData(result.InfoResultPayload.UserData);
                }
                if (updateEquip)
                {
                    // Reads the UserData payload, which the request includes only when
                    // loadPrivateData is true.
                    EquipmentManager.UpdateEquip(result.InfoResultPayload.UserData);
                }
                // Runs last so it sees the level and experience balance cached above; callBack is
                // held back until its cloud script, if one is sent, finishes.
                BuyLevelSavely((res) =>
                {
                    if (res && updateProfileInfo)
                    {
                        Metrica.UpdateProfileValues();
                    }

                    callBack?.Invoke(res);
                }
                );
            }, (PlayFabError error) =>
            {
                PlayFabErrorCtrl.onError(error);
                callBack?.Invoke(false);
                PlayFabBasicLoader.Instance.UserInfoResult = false;
            }, null, null);
        }

        /// <summary>
        /// Adjusts the local cache by a signed delta without a server call. An unknown currency
        /// code is not added, but the change event still fires.
        /// </summary>
        public static void UpdateCurrency(string type, int value)
        {
            if (userCurrencyBalances.ContainsKey(type))
            {
                userCurrencyBalances[type] += value;
            }
            onUpdateCurrency?.Invoke();
        }

#endregion

        #region Leveling

        /// <summary>
        /// Cached balance of the EX currency, which the leveling code treats as experience; 0 when
        /// absent.
        /// </summary>
        private static int levelPoints {
            get
            {
                if (userCurrencyBalances.ContainsKey("EX"))
                {
                    return userCurrencyBalances["EX"];
                }
                else
                {
                    return 0;
                }
            }
        }
        
        /// <summary>
        /// Table entry for the level after the current one, or -1 when the current level is already
        /// the last index.
        /// </summary>
        public static int nextLevelPoints => level + 1 >= LevelingSystem.Levels.Count ? -1 : LevelingSystem.Levels[level + 1];


        /// <summary>
        /// Entry of LevelingSystem.Levels for toLevel, or -1 past the end; with 5 entries, toLevel
        /// 5 gives -1.
        /// </summary>
        public static int LevelPointsToLevel(int toLevel) => toLevel >= LevelingSystem.Levels.Count ? -1 : LevelingSystem.Levels[toLevel];
        


        /// <summary>
        /// Clamps level to the valid indexes and then sums the table entries below it. For entries
        /// 0, 100, 200 and level 2 it returns 0 + 100 = 100.
        /// </summary>
        static int pointsToLevel(int level)
        {
            level = Mathf.Clamp(level, 0, LevelingSystem.Levels.Count-1);
            var stage = 0;
            for (int i = 0; i < level; i++)
            {
                stage += LevelingSystem.Levels[i];
            }
            return stage;
        }

        public static int currentLevelPoints => GetCurrency("EX");

        //фиксируем показатели уровня на момент получения информации об игроке
        static int level;
        public static int currentLevel => level;
        /// <summary>
        /// Highest index of the level table; 5 entries give maxLevel 4.
        /// </summary>
        public static int maxLevel => LevelingSystem.Levels.Count - 1;

        /// <summary>
        /// Asks the buyLevels cloud script to spend experience on levels, but only when a level-up
        /// is possible from the cached values; otherwise it completes at once. On an OK status the
        /// returned level and the remaining EX balance overwrite the caches, and the level-up is
        /// logged to statistics and analytics.
        /// </summary>
        public static void BuyLevelSavely(Action<bool> callBack = null)
        {
            // Every exit of this method goes through this wrapper before callBack runs: the early
            // return, the OK and non-OK statuses, parse failures and request errors.
            Action<bool> resultAndCallback = (res) =>
            {
                PlayFabBasicLoader.Instance.UserInfoResult = true;
                 if (callBack != null) callBack(true);
            };

            // Example: at level 2 with 120 EX and Levels[3] = 150, no request is sent. Checking
            // maxLevel first keeps LevelPointsToLevel from being asked past the table.
            if (currentLevel >= maxLevel || currentLevelPoints < LevelPointsToLevel(currentLevel + 1))
            {
                resultAndCallback(true);
                return;
            } 

            // Kept so the statistics call can report the span from the old level to the new one,
            // both shifted by one.
            int oldLevel = level;

            var request = new ExecuteCloudScriptRequest()
            {
                FunctionName = "buyLevels",
            };

            Action<ExecuteCloudScriptResult> onSuccess = (result) => {
                try {
                    if (result.Error != null)
                    {
                        LogErrorPlayFab("HAH " + result.Error.StackTrace);
                    }
                    // Fields are read from a JSON object; a non-object payload or a missing field
                    // throws, and the catch below reports it.
                    var resultPayload = result.FunctionResult as PlayFab.Json.JsonObject;
                    if ((resultPayload["status"] as string) == "OK")
                    {
                        level = Convert.ToInt32(Convert.ToInt32(resultPayload["Level"]));
                        userCurrencyBalances["EX"] = Convert.ToInt32(Convert.ToInt32(resultPayload["Balance"]));
                        resultAndCallback(true);
                        StatisticCtrl.LogPlayerLevel(oldLevel+1, level+1);
                        Metrica.ReportEventLevelUp(level + 1);

                    }
                    else
                    {
                        LogErrorPlayFab("PlayFabGetRevard: " + result.FunctionResult);
                        resultAndCallback(false);
                    }
                } catch (Exception e) {
                    LogErrorPlayFab("PlayFabGetRevard parse: " + result.Error + " || " + e);
                    resultAndCallback(false);
                }
            };

            Action<PlayFabError> onError = (error) => {
                PlayFabErrorCtrl.onError(error);
                resultAndCallback(false);
            };

            PlayFabClientAPI.ExecuteCloudScript(request, onSuccess, onError);
        }

        /// <summary>
        /// Falls back to 0 when the key is absent; int.Parse throws on a non-numeric stored value.
        /// </summary>
        private static void RecalculateLevel()
        {
            if (userReadOnlyData.ContainsKey(READ_ONLY_DATA_CODE_LEVEL))
            {
                level = int.Parse(userReadOnlyData[READ_ONLY_DATA_CODE_LEVEL].Value);
            }
            else
            {
                level = 0;
            }
        }

        #endregion

        #region PrivateData

        public const string READ_ONLY_DATA_CODE_SEASON_STATS = "SeasonStats";
        public const string READ_ONLY_DATA_CODE_LAST_REWARD_TIME = "dailyRevard";
        public const string READ_ONLY_DATA_CODE_LAST_REWARD_INDEX = "dailyRevardIndex";
        public const string READ_ONLY_DATA_CODE_CHEST_DROP_INFO = "ChestDrop";
        protected const string READ_ONLY_DATA_CODE_LEVEL = "level";
        public const string CONDITIONS_KINGDOM = "ConditionsKingdom";

        /// <summary>
        /// Receives true with the fetched records, or false with null on error.
        /// </summary>
        public delegate void LoadPrivateDataCallBack(bool result, Dictionary<string, UserDataRecord> dict);

        /// <summary>
        /// Writes the pairs as private user data. When not logged in it reports false without
        /// sending a request; a null callBack is allowed.
        /// </summary>
        public static void SavePrivateData(Dictionary<string, string> dict, Action<bool> callBack)
        {
            if (!PlayFabCtrl.IsLogged)
            {
                callBack?.Invoke(false);
                return;
            }

            var request = new UpdateUserDataRequest()
            {
                Data = dict,
                Permission = UserDataPermission.Private
            };

            Action<UpdateUserDataResult> onSuccess = (result) => {

                callBack?.Invoke(true);
            };

            Action<PlayFabError> onError = (error) => {
                PlayFabErrorCtrl.onError(error);
                callBack?.Invoke(false);
            };

            PlayFabClientAPI.UpdateUserData(request, onSuccess, onError);
        }

        /// <summary>
        /// Replaces the loader's whole private data dictionary rather than merging, marks it as
        /// loaded and raises onUpdatePrivateData.
        /// </summary>
        public static void UpdatePrivateData(Dictionary<string, UserDataRecord> data)
        {
                PlayFabBasicLoader.Instance.UserDataResult = true;
            
                PlayFabBasicLoader.Instance.userDataDictionary = data;
                if(onUpdatePrivateData != null) onUpdatePrivateData();
        }

        /// <summary>
        /// Fetches only the given keys and merges them into the loader's dictionary, creating it if
        /// needed; keys not returned keep their old records.
        /// </summary>
        public static void UpdatePrivateDataKeys(List<string> keys, LoadPrivateDataCallBack callBack )
        {
            Action<GetUserDataResult> onSuccess = (result) => {
                var results = result.Data;
                // callBack runs before the merge, so inside it the loader dictionary still holds
                // the old values.
                if(callBack != null) callBack(true, results);
                if (PlayFabBasicLoader.Instance.userDataDictionary == null)
                {
                    PlayFabBasicLoader.Instance.userDataDictionary = new Dictionary<string, UserDataRecord>();
                }
                foreach (var keyValuePair in results)
                {
                    if (!PlayFabBasicLoader.Instance.userDataDictionary.ContainsKey(keyValuePair.Key))
                    {
                        PlayFabBasicLoader.Instance.userDataDictionary.Add(keyValuePair.Key, keyValuePair.Value);
                    }
                    else
                    {
                        PlayFabBasicLoader.Instance.userDataDictionary[keyValuePair.Key] = keyValuePair.Value;
                    }
                }
                if(onUpdatePrivateData != null) onUpdatePrivateData(); 

            };

            Action<PlayFabError> onError = (error) => {
                PlayFabErrorCtrl.onError(error);
                if(callBack != null) callBack(false, null);
            };


            PlayFabClientAPI.GetUserData(new GetUserDataRequest
            {
                Keys = keys
            }, onSuccess, onError);
        }

        #endregion

        #region Reconnect

        /// <summary>
        /// Returns the stored ReconnectId, or an empty string when private data has not been loaded
        /// or has no such key.
        /// </summary>
        public static string GetLastRoom()
        {
            if(PlayFabBasicLoader.Instance.userDataDictionary == null)
            {
                LogErrorPlayFab("PlayFabBasicLoader.Instance.userDataDictionary == null. Normal?");
                return string.Empty;
            }
            if (!PlayFabBasicLoader.Instance.userDataDictionary.ContainsKey("ReconnectId"))
            {
                return string.Empty;
            }
            LogPlayFab("Find last room:  " + PlayFabBasicLoader.Instance.userDataDictionary["ReconnectId"].Value);
            return PlayFabBasicLoader.Instance.userDataDictionary["ReconnectId"].Value;
        }

        public static void SetLastRoom(string lobbyId)
        {
            LogPlayFab("Set last room id");
            // Saved without a callback, so a failure reaches only the shared error handler.
            SavePrivateData(new Dictionary<string, string> { { "ReconnectId", lobbyId } }, null);
            // The local copy changes only when the key already exists; a first-time id reaches the
            // cache only on the next private data load.
            if(PlayFabBasicLoader.Instance.userDataDictionary != null && PlayFabBasicLoader.Instance.userDataDictionary.ContainsKey("ReconnectId"))
                PlayFabBasicLoader.Instance.userDataDictionary["ReconnectId"].Value = lobbyId;
        }

        #endregion

        #region Leaderboards and ranks


    

        public static int MAX_RANK_FULL = 25001;

        #region statistics

        public static string STAT_CODE_MATCH_COUNT = "matchCount";
        public static string STAT_CODE_MATCH_WINS  = "matchWins";
        public static string STAT_CODE_MMR = "mmrRating";
        /// <summary>
        /// Value MMR takes when the server returns no mmrRating statistic.
        /// </summary>
        public static int INITIAL_MMR = 1500;
        public const string STAT_CODE_RANK  = "rank";

        /// <summary>
        /// Statistic values by name, filled by UpdateStatistics; rank is kept in _myRank instead.
        /// </summary>
        static Hashtable statistics = new Hashtable();

        public static System.Action OnUpdateStatistics;

        /// <summary>
        /// Returns 0 for a statistic that has not been loaded; UpdateStatistics stores only ints,
        /// so the cast holds.
        /// </summary>
        public static int GetStatistic(string name)
        {
            if(statistics.ContainsKey(name))
                return (int)statistics[name];
            return 0;

        }

        /// <summary>
        /// -1 until statistics load; the rank property reports 0 for this and for any other
        /// non-positive value.
        /// </summary>
        private static int _myRank = -1;

        public static int rank {
            get {
                if (_myRank <= 0) {
                    return 0;
                }
                return _myRank;
            }
        }

        protected static void SetRank(int newRank) {
            _myRank = newRank;
        }

        /// <summary>
        /// Serialized to JSON under the Settings key of private data, with no result callback.
        /// </summary>
        public static void SavePlayerSettings(UserSettingsData settings)
        {
            var strValue = PlayFab.Json.PlayFabSimpleJson.SerializeObject(settings);
            SavePrivateData(new Dictionary<string, string> { { "Settings", strValue } }, null);
        }
        #endregion statistics

        public static System.Action onUpdateReadOnlyDataAfterLoad;

        /// <summary>
        /// Requests rank, match count, wins and MMR, then rebuilds the cache. Defaults are set
        /// first, so statistics absent from the response read as 0 or INITIAL_MMR. Rank goes to
        /// _myRank and is set to 0 when not returned. On error the cache is left as it was and only
        /// onStatsUpdated is invoked, not OnUpdateStatistics.
        /// </summary>
        public static void UpdateStatistics(System.Action onStatsUpdated = null )
        {
            Action<GetPlayerStatisticsResult> OnGetStatisticsSuccess = (GetPlayerStatisticsResult result) =>
            {
                    bool rankExists = false;
                statistics[STAT_CODE_MATCH_COUNT] = 0;
                statistics[STAT_CODE_MATCH_WINS] = 0;
                statistics[STAT_CODE_MMR] = INITIAL_MMR;

                foreach (var eachStat in result.Statistics)
                        {
                            if (eachStat.StatisticName == STAT_CODE_RANK)
                            {
                                 SetRank(eachStat.Value);
                                 rankExists = true;
                            }
                            else
                            {
                        if(eachStat.StatisticName == STAT_CODE_MATCH_COUNT)
                        {
                            // Runs whenever the server returns a match count statistic.
                            Metrica.DropBattleCount();
                        }
                                 statistics[eachStat.StatisticName] = eachStat.Value;
                            }
                      }
                    
                 if (!rankExists)
                 {
                    SetRank(0);
                 }
                OnUpdateStatistics?.Invoke();
                onStatsUpdated?.Invoke();
            };

            Action<PlayFabError> OnError = (error) =>
            {
                PlayFabErrorCtrl.onError(error);
                onStatsUpdated?.Invoke();
            };

            var keysToGetNames = new List<string>();

            keysToGetNames.Add(STAT_CODE_RANK);
            keysToGetNames.Add(STAT_CODE_MATCH_COUNT);
            keysToGetNames.Add(STAT_CODE_MATCH_WINS);
            keysToGetNames.Add(STAT_CODE_MMR);

            var statisticRequest = new GetPlayerStatisticsRequest();
            statisticRequest.StatisticNames = keysToGetNames; 
            PlayFabClientAPI.GetPlayerStatistics(statisticRequest, OnGetStatisticsSuccess, OnError);
        }

        public delegate void OnFinishGameCallBack(bool result, int oldRank, int newRank, int oldRatingPosition, int newRatingPosition, int winStreakValue);

        public delegate void OnGetLeaderboardCallBack(bool result, List<PlayerLeaderboardEntry> Leaderboard);

        /// <summary>
        /// Passes the around-player leaderboard for statisticName to callBack, or false and null on
        /// a request error. An exception inside the try, including one thrown by callBack itself,
        /// leads to a second call with false and null.
        /// </summary>
        public static void GetLeaderboardAroundPlayer(string statisticName, int count, OnGetLeaderboardCallBack callBack, string playFabId = null)
        {
            var request = new GetLeaderboardAroundPlayerRequest
            {
                PlayFabId = playFabId,
                StatisticName = statisticName,
                MaxResultsCount = count
            };

            Action<GetLeaderboardAroundPlayerResult> onSuccess = (result) =>
            {
                try
                {
                    callBack(true, result.Leaderboard);
                }
                catch (Exception e)
                {
                    callBack(false, null);
                    LogErrorPlayFab("GetPlayerRatingPosition: " + e);
                }
            };

            Action<PlayFabError> onError = (error) =>
            {
                PlayFabErrorCtrl.onError(error);
                callBack(false, null);
            };
            PlayFabClientAPI.GetLeaderboardAroundPlayer(request, onSuccess, onError);
        }

        /// <summary>
        /// Same reporting as GetLeaderboardAroundPlayer, for a page of count entries starting at
        /// startPosition.
        /// </summary>
        public static void GetLeaderboardPosition(string statisticName, int startPosition, int count, OnGetLeaderboardCallBack callBack)
        {
            var request = new GetLeaderboardRequest
            {
                StatisticName = statisticName,
                StartPosition = startPosition,
                MaxResultsCount = count,
            };
            Action<GetLeaderboardResult> onSuccess = (result) =>
            {
                try
                {
                    callBack(true, result.Leaderboard);
                }
                catch (Exception e)
                {
                    callBack(false, null);
                    LogErrorPlayFab("GetLeaderboardPosition: " + e);
                }
            };

            Action<PlayFabError> onError = (error) =>
            {
                PlayFabErrorCtrl.onError(error);
                callBack(false, null);
            };
            PlayFabClientAPI.GetLeaderboard(request, onSuccess, onError);
        }
        #region GetFriends
        /// <summary>
        /// Friends-only form of GetLeaderboardAroundPlayer, with the same callback rules.
        /// </summary>
        public static void GetFriendLeaderboardAroundPlayer(string statisticName, int count, OnGetLeaderboardCallBack callBack, string playFabId = null)
        {
            var request = new GetFriendLeaderboardAroundPlayerRequest
            {
                PlayFabId = playFabId,
                StatisticName = statisticName,
                MaxResultsCount = count
            };

            Action<GetFriendLeaderboardAroundPlayerResult> onSuccess = (result) =>
            {
                try
                {
                    callBack(true, result.Leaderboard);
                }
                catch (Exception e)
                {
                    callBack(false, null);
                    LogErrorPlayFab("GetFriendLeaderboardAroundPlayer: " + e);
                }
            };

            Action<PlayFabError> onError = (error) =>
            {
                PlayFabErrorCtrl.onError(error);
                callBack(false, null);
            };
            PlayFabClientAPI.GetFriendLeaderboardAroundPlayer(request, onSuccess, onError);
        }

        /// <summary>
        /// Friends-only page starting at startPosition, reported the same way as
        /// GetLeaderboardPosition.
        /// </summary>
        public static void GetFriendLeaderboard(string statisticName, int startPosition, int count, OnGetLeaderboardCallBack callBack)
        {
            var request = new GetFriendLeaderboardRequest
            {
                StatisticName = statisticName,
                StartPosition = startPosition,
                MaxResultsCount = count,
            };
            Action<GetLeaderboardResult> onSuccess = (result) =>
            {
                try
                {
                    callBack(true, result.Leaderboard);
                }
                catch (Exception e)
                {
                    callBack(false, null);
                    LogErrorPlayFab("GetFriendLeaderboard: " + e);
                }

            };

            Action<PlayFabError> onError = (error) =>
            {
                PlayFabErrorCtrl.onError(error);
                callBack(false, null);
            };
            PlayFabClientAPI.GetFriendLeaderboard(request, onSuccess, onError);
        }
        #endregion
        #endregion
    }
}
