/*
 * Tracks how many in-game tutorial popups the player has seen for each match type and compares
 * those counts with limits from title data. Awake stores the single instance and subscribes to
 * title data and read-only user data. The static methods forward to that instance and return false
 * or do nothing when none exists. Counts are read from the ConditionsKingdom JSON in read-only
 * data. They rise only through the incrementInGamePopupsShows cloud script, after which a
 * user-info refresh is requested; the local counts are not changed directly.
 */
using System.Collections.Generic;
using Core;
using Core.Matchmaking;
using Core.PlayFab.Structures;
using JetBrains.Annotations;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;

namespace SolleTia.BackEnd
{
    public class PlayFabInGamePopupsCtrl : MonoBehaviour
    {
        /// <summary>
        /// These names serve both as field names inside the ConditionsKingdom JSON and as the key
        /// argument sent to the cloud script.
        /// </summary>
        private const string SHOWS_COUNT_KEY_DM = "showsCountMapDM";
        private const string SHOWS_COUNT_KEY_CP = "showsCountMapCP";
        
        private static PlayFabInGamePopupsCtrl instance;

        /// <summary>
        /// Assigned only when a title data update containing inGamePopupsSettings arrives.
        /// </summary>
        private InGamePopupsSettings popupsSettings;
        private int showsCountMapDM;
        private int showsCountMapCP;

        /// <summary>
        /// The last parsed ConditionsKingdom text, so a refresh with an unchanged value skips
        /// parsing.
        /// </summary>
        private string lastConditionsKingdomString;

        /// <summary>
        /// Returns false when no instance is alive, so no popup is allowed before Awake or after
        /// OnDestroy.
        /// </summary>
        public static bool CanShowTutorialPopupsByLimits(MatchType matchType)
        {
            if (instance == null)
            {
                return false;
            }
            
            return instance.CanShowTutorialPopupsByLimitsImpl(matchType);
        }

        public static void IncrementPopupsShows(MatchType matchType)
        {
            if (instance == null)
            {
                return;
            }
            
            instance.IncrementPopupsShowsImpl(matchType);
        }
        
        private void IncrementPopupsShowsImpl(MatchType matchType)
        {
            // Match types other than DeathMatch and Captured map to null and send nothing.
            string key = GetReadonlyDataKeyByMatchType(matchType);
            if (key == null)
            {
                return;
            }
            
            // The anonymous object sends the count key as a parameter named key.
            var request = new ExecuteCloudScriptRequest
            {
                FunctionName = "incrementInGamePopupsShows",
                FunctionParameter = new { key },
                SpecificRevision = 847
            };

            void OnResult(ExecuteCloudScriptResult result)
            {
                try
                {
                    // Only a result object whose status field is the string OK leads to the
                    // refresh; any other result is ignored without a log.
                    if (result.FunctionResult is JsonObject obj && obj.ContainsKey("status") && obj["status"] as string == "OK")
                    {
                        Core.Debug.LogPlayFab("Ok, tutor showed");

                        // Requests a user-info update with these flags. The local counters are not
                        // touched here; they change only when OnUpdateReadOnlyData parses new
                        // read-only data.
                        PlayFabUserInfoCtrl.UpdateUserInfo(null,
                            true,
                            true,
                            false,
                            false,
                            false,
                            false,
                            false);
                    }
                }
                catch (System.Exception exception)
                {
                    // Exceptions from the result check or the refresh call are logged, not thrown
                    // back into the PlayFab callback.
                    UnityEngine.Debug.LogError(exception);
                }
            }

            void OnError(PlayFabError error)
            {
                PlayFabErrorCtrl.onError(error);
            }

            PlayFabClientAPI.ExecuteCloudScript(request, OnResult, OnError);
        }
        
        private void Awake()
        {
            instance = this;
            PlayFabTitleDataCtrl.OnTitleDataKeysUpdated += OnTitleDataKeysUpdated;
            PlayFabUserInfoCtrl.onUpdateReadOnlyData += OnUpdateReadOnlyData;
        }

        private void OnDestroy()
        {
            instance = null;
            PlayFabTitleDataCtrl.OnTitleDataKeysUpdated -= OnTitleDataKeysUpdated;
            PlayFabUserInfoCtrl.onUpdateReadOnlyData -= OnUpdateReadOnlyData;
        }

        private bool CanShowTutorialPopupsByLimitsImpl(MatchType matchType)
        {
            switch (matchType)
            {
                case MatchType.DeathMatch:
                    // Example: with a limit of 3, a count of 2 allows a popup and a count of 3
                    // refuses it.
                    return showsCountMapDM < popupsSettings.ShowsMaxCountMapDM;
                case MatchType.Captured:
                    return showsCountMapCP < popupsSettings.ShowsMaxCountMapCP;
            }
                
            // Any other match type never allows tutorial popups.
            return false;
        }
        
        private void OnUpdateReadOnlyData()
        {
            // When the ConditionsKingdom entry exists, it is parsed only if its text differs from
            // the last parsed text.
            if (PlayFabUserInfoCtrl.userReadOnlyData.ContainsKey("ConditionsKingdom"))
            {
                string conditionsKingdomString = PlayFabUserInfoCtrl.userReadOnlyData["ConditionsKingdom"].Value;
                if (conditionsKingdomString != lastConditionsKingdomString)
                {
                    lastConditionsKingdomString = conditionsKingdomString;
                    
                    JsonObject obj = PlayFabSimpleJson.DeserializeObject<JsonObject>(conditionsKingdomString);
                    
                    // A missing key counts as zero; values go through ToString and int.Parse, so a
                    // stored 2 gives 2.
                    showsCountMapDM = obj.ContainsKey(SHOWS_COUNT_KEY_DM) ? int.Parse(obj[SHOWS_COUNT_KEY_DM].ToString()) : 0;
                    showsCountMapCP = obj.ContainsKey(SHOWS_COUNT_KEY_CP) ? int.Parse(obj[SHOWS_COUNT_KEY_CP].ToString()) : 0;
                }
            }
            else
            {
                // Without the entry, both counts drop to zero.
                showsCountMapDM = 
                    showsCountMapCP = 0;
            }
        }

        private void OnTitleDataKeysUpdated(Dictionary<string, string> dictionary)
        {
            // Only updates that carry this key reload the settings, and the value is read through
            // PlayFabTitleDataCtrl, not from the passed dictionary.
            if (dictionary.ContainsKey("inGamePopupsSettings"))
            {
                popupsSettings = PlayFabTitleDataCtrl.GetTitleDataValue<InGamePopupsSettings>("inGamePopupsSettings");
            }
        }
        
        /// <summary>
        /// Returns null for unsupported match types, and callers check for it.
        /// </summary>
        [CanBeNull]
        private string GetReadonlyDataKeyByMatchType(MatchType matchType)
        {
            switch (matchType)
            {
                case MatchType.DeathMatch:
                    return SHOWS_COUNT_KEY_DM;
                case MatchType.Captured:
                    return SHOWS_COUNT_KEY_CP;
            }
            
            return null;
        }
    }
}
