/*
 * Makes sure the player has received the starting characters by checking a flag in the player's
 * read-only ConditionsKingdom JSON and, when it is absent, calling a CloudScript function to grant
 * them. The outcome is reported only through
 * PlayFabBasicLoader.Instance.RefreshGrantedCharactersResult, plus IsForceUpdateInventory when the
 * server reports a grant.
 */
using System.Collections.Generic;

using PlayFab;
using PlayFab.Json;
using PlayFab.ClientModels;

using SolleTia.BackEnd;


namespace PlayFabHelpers {

    public class PlayFabCharactersGranter {

        private const string GrantFreeCharacterKey = "GrantFreeCharacter";

        private const int CloudScriptRevision = 847;

        // Methods
        private const string GetFirstCharactersPackMethodKey = "getFirstCharactersPack";
        private const string GrantMissedCharactersMethodKey = "grantMissedCharacters";

        public void CheckGrantedCharacters() {

            Dictionary<string, UserDataRecord> userReadOnlyData = PlayFabUserInfoCtrl.userReadOnlyData;

            // A missing ConditionsKingdom record is handled like a missing flag, so characters are
            // granted.
            if (userReadOnlyData.ContainsKey("ConditionsKingdom")) {

                string conditionString = userReadOnlyData["ConditionsKingdom"].Value;
                JsonObject conditionJson = JsonWrapper.DeserializeObject<JsonObject>(conditionString);

                if (!conditionJson.ContainsKey(GrantFreeCharacterKey)) {
                    GrantFreeCharacters();
                }
                else {
                    PlayFabBasicLoader.Instance.RefreshGrantedCharactersResult = true;
                }
            }
            else {
                GrantFreeCharacters();
            }
        }

        //Granter
        private void GrantFreeCharacters() {

            Core.Debug.Log("Grant characters to user");

            ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();

            // A player at level 0 gets the first pack; anyone else gets the missed-characters
            // call.
            if (PlayFabUserInfoCtrl.currentLevel == 0) request.FunctionName = GetFirstCharactersPackMethodKey;
            else request.FunctionName = GrantMissedCharactersMethodKey;

            request.SpecificRevision = CloudScriptRevision;

            System.Action<ExecuteCloudScriptResult> resultCallback = (result) => {

                JsonObject jsonResult = result.FunctionResult as JsonObject;

                // A ResultInfo key means something was granted, so the inventory is forced to
                // reload; either way the check counts as successful.
                if (jsonResult != null && jsonResult.ContainsKey("ResultInfo")) {
                    PlayFabBasicLoader.Instance.RefreshGrantedCharactersResult = true;
                    PlayFabBasicLoader.Instance.IsForceUpdateInventory = true;
                }
                else {
                    PlayFabBasicLoader.Instance.RefreshGrantedCharactersResult = true;
                }
            };

            System.Action<PlayFabError> errorCallback = (error) => {
                PlayFabErrorCtrl.onError(error);
                // Only a request error reports failure.
                PlayFabBasicLoader.Instance.RefreshGrantedCharactersResult = false;
            };

            PlayFabClientAPI.ExecuteCloudScript(request, resultCallback, errorCallback);
        }
    }
}
