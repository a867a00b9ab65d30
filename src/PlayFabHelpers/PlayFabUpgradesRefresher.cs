/*
 * Brings the player's character upgrades and chip upgrades in line with server data, reporting
 * each outcome through flags on PlayFabBasicLoader.Instance. Upgrades are generated by one
 * CloudScript call unless ConditionsKingdom already holds the UpgradesRefresh flag, and
 * SetCharactersUpgrades runs on every outcome. Chip upgrades are recalculated when the player's
 * stored ChipsUpgradesVersion is lower than the version in the upgradableItems title data, by a
 * coroutine that sends the character list in batches.
 */
using System.Collections;
using System.Collections.Generic;

using PlayFab;
using PlayFab.Json;
using PlayFab.ClientModels;

using SolleTia.BackEnd;

using static Core.SharedSingletons;


namespace PlayFabHelpers {

    public class PlayFabUpgradesRefresher {

        private const string UPGRADES_RESRESHESH_KEY = "UpgradesRefresh";
        private const string UPGRADES_REFRESH_METHOD = "refreshUpgrade";

        private const string RECALCULATE_UPGRADES_VERSION = "recalculateCharactersUpgrades";
        private const string CHIPS_UPGRADES_VERSION = "ChipsUpgradesVersion";
        /// <summary>
        /// Number of character names sent per recalculation request.
        /// </summary>
        private const int MAC_CHARACTERS_IN_REQUEST = 10;

        private const int CloudScriptRevision = 847;

        public void RefreshUpgrades() {

            Dictionary<string, UserDataRecord> userReadOnlyData = PlayFabUserInfoCtrl.userReadOnlyData;

            // A missing record or flag means upgrades have not been generated yet.
            if (userReadOnlyData.ContainsKey("ConditionsKingdom")) {

                string conditionString = userReadOnlyData["ConditionsKingdom"].Value;
                JsonObject conditionJson = JsonWrapper.DeserializeObject<JsonObject>(conditionString);

                if (!conditionJson.ContainsKey(UPGRADES_RESRESHESH_KEY))
                    GenerateUserUpgrades();
                else {
                    PlayFabBasicLoader.Instance.RefreshOfUpgradesResult = true;
                    PlayFabUpgradeCharacteristicsCtrl.Instance.SetCharactersUpgrades();
                }
            }
            else GenerateUserUpgrades();
        }


        public void RefreshChipsUpgrades() {

            Dictionary<string, UserDataRecord> userReadOnlyData = PlayFabUserInfoCtrl.userReadOnlyData;


            if (userReadOnlyData.ContainsKey("ConditionsKingdom")) {

                // A missing version key counts as version 0, so any positive title-data version
                // triggers regeneration.
                int currentVersion = 0;

                string conditionString = userReadOnlyData["ConditionsKingdom"].Value;
                JsonObject conditionJson = JsonWrapper.DeserializeObject<JsonObject>(conditionString);

                if (conditionJson.ContainsKey(CHIPS_UPGRADES_VERSION))
                    currentVersion = int.Parse(conditionJson[CHIPS_UPGRADES_VERSION].ToString());

                // The upgrades entry is serialized back to text and parsed again to read its
                // version field.
                object upgrades = PlayFabTitleDataCtrl.GetTitleDataValue<JsonObject>("upgradableItems")["upgrades"];
                JsonObject upgradesJson = JsonWrapper.DeserializeObject<JsonObject>(upgrades.ToString());

                int requestedVersion = int.Parse(upgradesJson["version"].ToString());

                // E.g. stored 2 against title data 3 regenerates, while stored 3 skips and reports
                // success.
                if (currentVersion >= requestedVersion) {
                    PlayFabBasicLoader.Instance.RefreshChipsUpgradesResult = true;
                    return;
                }
            }

            // Players without a ConditionsKingdom record always fall through to regeneration.
            CoroutinesController.StartSimpleCoroutine(RegenerateChipsUpgrades());
        }

        private IEnumerator RegenerateChipsUpgrades()
        {
            // Ceiling of character count over batch size, e.g. 23 characters give 2 + 1 = 3
            // requests of 10, 10 and 3 names.
            int maxRequestCount = ((PlayFabCharacterCtrl.AllCharacters.Count / MAC_CHARACTERS_IN_REQUEST) +
                ((PlayFabCharacterCtrl.AllCharacters.Count % MAC_CHARACTERS_IN_REQUEST) > 0 ? 1 : 0));

            int totalRequestsCount = 0;

            List<string> allCharacters = new List<string>();
            for (int i = 0; i < PlayFabCharacterCtrl.AllCharacters.Count; i++)
            {
                allCharacters.Add(PlayFabCharacterCtrl.AllCharacters[i]);

                // A batch is sent when it reaches ten names or at the last character, and IsLast
                // marks that final batch.
                if (allCharacters.Count % MAC_CHARACTERS_IN_REQUEST == 0 || (PlayFabCharacterCtrl.AllCharacters.Count - 1) == i)
                {
                    ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
                    request.FunctionName = RECALCULATE_UPGRADES_VERSION;
                    request.SpecificRevision = CloudScriptRevision;
                    request.FunctionParameter = new { Characters = allCharacters, IsLast = (PlayFabCharacterCtrl.AllCharacters.Count - 1) == i };

                    System.Action<ExecuteCloudScriptResult> resultCallback = (result) => {

                        totalRequestsCount++;

                        // Errors never increment the counter, so the flag turns true only after
                        // every batch has succeeded.
                        if (totalRequestsCount >= maxRequestCount)
                            PlayFabBasicLoader.Instance.RefreshChipsUpgradesResult = true;
                    };

                    System.Action<PlayFabError> errorCallback = (error) => {
                        PlayFabErrorCtrl.onError(error);
                        PlayFabBasicLoader.Instance.RefreshChipsUpgradesResult = false;
                    };

                    PlayFabClientAPI.ExecuteCloudScript(request, resultCallback, errorCallback);

                    // Waits 0.2 seconds of real time between batches, spreading the requests out
                    // instead of sending them in one frame.
                    yield return new UnityEngine.WaitForSecondsRealtime(0.2f);

                    allCharacters.Clear();
                }
            }
        }


        private void GenerateUserUpgrades() {

            Core.Debug.Log("Generating user upgrades");

            ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest() {
                FunctionName = UPGRADES_REFRESH_METHOD,
            };

            System.Action<ExecuteCloudScriptResult> resultCallback = (result) => {

                JsonObject jsonResult = result.FunctionResult as JsonObject;

                // Without ResultInfo the refresh is reported as failed, yet the local upgrades are
                // still applied.
                if (jsonResult != null && jsonResult.ContainsKey("ResultInfo")) {
                    PlayFabBasicLoader.Instance.IsForceUpdateInventory = true;
                    PlayFabBasicLoader.Instance.RefreshOfUpgradesResult = true;
                    PlayFabUpgradeCharacteristicsCtrl.Instance.SetCharactersUpgrades();
                }
                else {
                    PlayFabBasicLoader.Instance.RefreshOfUpgradesResult = false;
                    PlayFabUpgradeCharacteristicsCtrl.Instance.SetCharactersUpgrades();
                }
            };

            System.Action<PlayFabError> errorCallback = (error) => {
                PlayFabErrorCtrl.onError(error);
                PlayFabBasicLoader.Instance.RefreshOfUpgradesResult = false;
                PlayFabUpgradeCharacteristicsCtrl.Instance.SetCharactersUpgrades();
            };

            PlayFabClientAPI.ExecuteCloudScript(request, resultCallback, errorCallback);
        }
    }
}
