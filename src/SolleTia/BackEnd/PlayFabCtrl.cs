/*
 * Static facade over the PlayFab login session, with a few PlayFab operations of its own. It
 * forwards login state, session ticket, PlayFab id and user name from the login and user-name
 * controllers, and adjusts local UTC time by the server offset. It starts basic loading, fetches
 * the Photon token, asks cloud script for another player's level, and converts hex PlayFab ids to
 * and from a shorter "@"-prefixed form built from IdGerenator.symbols. The MonoBehaviour makes
 * sure an auto-update component exists and keeps its object across scene loads.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Core;
using Core.Metrica;
using JetBrains.Annotations;
using PlayFab;
using PlayFab.ClientModels;
using UI.UGUI;
using UnityEngine;
using UnityHelpers;

namespace SolleTia.BackEnd
{
    public class PlayFabCtrl : MonoBehaviour
    {
        public delegate void CallBackWithError(bool result, string errorMessage = null,   bool ignoreProcessError = false);

        public delegate void CallBackWithPFEeeror(bool result, PlayFabError error = null);

        public delegate void CallbackSeasonRewards(
            bool result, string errorMessage, System.Collections.Generic.List<string> grantedItemsList);

        public delegate void GetPlayerLevelCallback(bool result, int playerLevel);

        public static Action onChange;
        public static Action onLoadBasic;

        public static bool IsLogged
        {
            get { return PlayFabLoginCtrl.IsLogged; }
        }

        public static string SessionTicket
        {
            get { return PlayFabLoginCtrl.SessionTicket; }
        }

        public static string PlayFabId
        {
            get { return PlayFabLoginCtrl.PlayFabId; }
        }

        public static DateTime ServerTime
        {
            get
            {
                if (PlayFabAutoUpdateCtrl.ServerTimeGeted == false)
                    return DateTime.UtcNow;

                // Until the server time has been fetched, plain UTC is returned; after that, the
                // stored offset from PlayFabAutoUpdateCtrl is added.
                return DateTime.UtcNow + PlayFabAutoUpdateCtrl.CorrectorSpan;
            }
        }

        public static string PhotonCustomAuthenticationToken { get; private set; }

        public static string UserName
        {
            get { return PlayFabUserNameCtrl.UserName; }
        }

        public static void ProcessChange()
        {
            try
            {
                // An exception from a subscriber stops the remaining handlers in the delegate
                // list, but it is logged here instead of reaching the caller.
                onChange?.Invoke();
            }
            catch (Exception ex)
            {
                Core.Debug.LogError(ex);
            }
        }

        public static void LoadBasic(Action<bool, bool> callBack)
        {
            StatisticCtrl.SetLoginProgress(StatisticCtrl.LoginProgress.LoadBasic, "Start");
            UserPanel.SetProgresString("Load basic");

            if (IsLogged == false)
            {
                // When not logged in, the callback gets (false, true) right away and no loading
                // starts.
                callBack(false, true);
                return;
            }

            PlayFabBasicLoader.Instance.StartLoading(callBack);
        }
        
        public static void GetPhotonToken(Action<bool, bool> callBack)
        {
            UserPanel.SetProgresString("Get Ph token");

            Action<GetPhotonAuthenticationTokenResult> onSuccess = result =>
            {
                PhotonCustomAuthenticationToken = result.PhotonCustomAuthenticationToken;
                // The token is stored before the callback runs, and onLoadBasic is raised only
                // after the callback, and only on success.
                callBack(true, true);
                onLoadBasic?.Invoke();
            };
            
            Action<PlayFabError> onError = error =>
            {
                PlayFabErrorCtrl.onError(error);
                callBack(false, true);
            };
            

            var request                          = new GetPhotonAuthenticationTokenRequest();
            // The app id is trimmed so stray whitespace from settings does not reach the request.
            request.PhotonApplicationId = ChatSettings.Instance.AppId.Trim();

            PlayFabClientAPI.GetPhotonAuthenticationToken(request, onSuccess, onError);
        }

        public static void GetPlayerLevel(string playerPlayfabID, GetPlayerLevelCallback callBack = null)
        {
            Action<PlayFabError> onError = error =>
            {
                callBack?.Invoke(false, 0);
                PlayFabErrorCtrl.onError(error);
            };

            Action<ExecuteCloudScriptResult> onSucces = result =>
            {
                try
                {
                    var jsonObject = result.FunctionResult as PlayFab.Json.JsonObject;
                    var status     = jsonObject["status"] as string;
                    if (status == "OK")
                    {
                        // Convert.ToInt32 accepts the numeric type the JSON parser produced; a
                        // missing key or bad value throws, and the catch reports (false, 0).
                        var levelVal = Convert.ToInt32(jsonObject["playerLevelValue"]);
                        callBack?.Invoke(true, levelVal);
                        PlayFabErrorCtrl.AddDebugMessage(result.FunctionResult.ToString());
                    }
                    else
                    {
                        callBack?.Invoke(false, 0);
                        Core.Debug.LogErrorPlayFab(result.FunctionResult);
                    }
                }
                catch (Exception)
                {
                    callBack?.Invoke(false, 0);
                }
            };


            var request = new ExecuteCloudScriptRequest();
            request.FunctionName = "getPlayerLevel";
            request.FunctionParameter = new
            {
                playerPlayfabID
            };

            PlayFabClientAPI.ExecuteCloudScript(request, onSucces, onError);
        }

        public static string CurrentPlayFabIDToUniquePlayerId()
        {
            return PlayFabIDToUniquePlayerId(PlayFabId);
        }

        public static string PlayFabIDToUniquePlayerId(string playfabId)
        {
            if (!string.IsNullOrEmpty(playfabId))
            {
                // Reads the hex PlayFab id as an unsigned number and rewrites it in base N, where
                // N is the length of IdGerenator.symbols, prepending the symbol of each remainder.
                // With 36 symbols, 72 gives remainder 0 and then 2, so the digits are symbols[2]
                // followed by symbols[0].
                var id = ulong.Parse(playfabId, NumberStyles.HexNumber);
                var target = ulong.Parse(IdGerenator.symbols.Length.ToString());
                var r = new StringBuilder("");

                ulong rest;
                ulong quotient;
                do
                {
                    quotient = (id / target);
                    rest = id % target;
                    r.Insert(0, IdGerenator.symbols.Substring((int) rest, 1));
                    id = quotient;
                } while (quotient != 0);

                return "@" + r;
            }

            return null;
        }

        public static string UniquePlayerIDToPlayfabID(string playerID)
        {
            // Validation runs first, so IndexOf below always finds each uppercased character.
            if (ValidatePlayerId(playerID))
            {
                var target = ulong.Parse(IdGerenator.symbols.Length.ToString());
                ulong result = 0;

                var upperCase = playerID.Replace("@", "").ToUpper();
                var maxDegree = upperCase.Length - 1;

                for (var i = 0; i < upperCase.Length; i++)
                {
                    // Weights each symbol's index by MathHelper.Power of the base at that digit's
                    // place, reading left to right from the highest place down, which reverses
                    // PlayFabIDToUniquePlayerId.
                    var currentDegreeResult = (UInt64) IdGerenator.symbols.IndexOf(upperCase.Substring(i, 1)) *
                                              MathHelper.Power(target, (maxDegree - i));
                    result = result + currentDegreeResult;
                }

                // Hex is printed in uppercase without leading zeros, so an input with leading
                // zeros comes back without them.
                return result.ToString("X");
            }

            return null;
        }

        public static bool ValidatePlayerId(string playerId)
        {
            if (string.IsNullOrEmpty(playerId) || playerId.StartsWith("@") == false)
                return false;

            // Every "@" is removed, not just the leading one, and case is folded before matching
            // against the symbol set.
            var upperCase  = playerId.Replace("@", "").ToUpper();
            var allSymbols = IdGerenator.symbols.ToCharArray();
                
            foreach (var ch in upperCase.ToCharArray())
                if (allSymbols.Contains(ch) == false)
                    return false;
            
            // Only 10 to 14 symbols after "@" are accepted.
            return upperCase.Length <= 14 && upperCase.Length >= 10;
        }

        [UsedImplicitly]
        protected void Awake()
        {
            if (GetComponent<PlayFabAutoUpdateCtrl>() == null)
                gameObject.AddComponent<PlayFabAutoUpdateCtrl>();

            DontDestroyOnLoad(gameObject);
            
            // Constructed without keeping a reference; only its constructor runs here.
            new WorkshopExcessChipsSaler();
        }
    }
}
