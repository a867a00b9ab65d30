/*
 * Tracks chat and in-game bans for the current player by calling a cloud script function for each
 * kind, then counts the remaining time down locally once per second. When a countdown reaches zero
 * the state is queried again, so the server decides whether the ban ended or continues. Replies
 * can also show warning, ban-start and ban-finished notifications, and an in-game ban feeds the
 * matchmaking penalty. OnLogOut resets all of this shared static state.
 */
using System;
using System.Collections;
using static Core.Client;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using UI.UGUI;

namespace SolleTia.BackEnd
{
    public static class PlayFabBanCtrl
    {
        #region PROPERTIES

        /// <summary>
        /// True whenever the server's raw remaining value is positive, even if that value rounds
        /// down to zero seconds below.
        /// </summary>
        public static bool IsChatBanned { get; private set; }

        public static bool IsIngameBanned { get; private set; }

        /// <summary>
        /// Remaining seconds, lowered by one each second by the matching timer coroutine.
        /// </summary>
        public static int ChatBanDuration { get; private set; }

        public static int IngameBanDuration { get; private set; }
        
        /// <summary>
        /// Whole ban length in seconds, used only to show hours in notifications.
        /// </summary>
        public static int ChatBanTotalDuration { get; private set; }

        public static int IngameBanTotalDuration { get; private set; }
        
        #endregion

        /// <summary>
        /// Non-null while a countdown runs; this handle is what stops a second timer of the same
        /// kind from starting.
        /// </summary>
        private static Coroutine chatBanCoroutine;
        
        private static Coroutine ingameBanCoroutine;
        
        #region METHODS: PUBLIC

        /// <summary>
        /// Zeroes every value and stops both timers, so one account's state does not carry into the
        /// next login.
        /// </summary>
        public static void OnLogOut()
        {
	        IngameBanDuration = 0;
	        ChatBanDuration = 0;
	        ChatBanTotalDuration = 0;
	        IngameBanTotalDuration = 0;
	        IsChatBanned = false;
	        IsIngameBanned = false;
	        
	        if (chatBanCoroutine != null)
	        {
		        CoroutinesHelper.StopCoroutine(chatBanCoroutine);
		        chatBanCoroutine = null;
	        }
	        
	        if (ingameBanCoroutine != null)
	        {
		        CoroutinesHelper.StopCoroutine(ingameBanCoroutine);
		        ingameBanCoroutine = null;
	        }
        }

        #endregion

        #region COROUTINES
        
        private static IEnumerator ChatBanTimerCoroutine()
        {
	        // Decrements before waiting, so a value of 3 shows 2 at once and the loop exits after
	        // three one-second waits. A newer server reply can overwrite the value mid-count.
	        while (ChatBanDuration>0)
	        {
		        --ChatBanDuration;
		        yield return new WaitForSeconds(1.0f);
	        }

	        // Clearing the handle lets the follow-up query start a new timer if the server still
	        // reports time left.
	        if (chatBanCoroutine != null)
	        {
		        CoroutinesHelper.StopCoroutine(chatBanCoroutine);
		        chatBanCoroutine = null;
	        }

	        // Asks the server again instead of assuming the ban is over.
	        GetPlayerReportState(PlayFabFriendsCtrl.ReportType.ChatReport);
        }
        
        private static IEnumerator IngameBanTimerCoroutine()
        {
	        while (IngameBanDuration>0)
	        {
		        --IngameBanDuration;
		        yield return new WaitForSeconds(1.0f);
	        }
	        
	        if (ingameBanCoroutine != null)
	        {
		        CoroutinesHelper.StopCoroutine(ingameBanCoroutine);
		        ingameBanCoroutine = null;
	        }
	        GetPlayerReportState(PlayFabFriendsCtrl.ReportType.IngameReport);
        }

        #endregion

        #region METHODS: PLAYFAB

        /// <summary>
        /// The callback, if given, receives true only when the reply's status is OK and parsing
        /// reaches the end without throwing.
        /// </summary>
        public static void GetPlayerReportState(
	        PlayFabFriendsCtrl.ReportType type,
	        PlayFabCtrl.CallBackWithError callBack = null)
        {
	        var request = new ExecuteCloudScriptRequest();
	        request.FunctionName = type == PlayFabFriendsCtrl.ReportType.ChatReport 
									? "getChatReportsState" 
									: "getIngameReportsState";
	        request.FunctionParameter = new { };

	        Action<ExecuteCloudScriptResult> callbackAction = (result) =>
	        {
		        try
		        {
			        var json = result.FunctionResult as JsonObject;

			        if (json["status"] as string == "OK")
			        {
				        // A failed conversion throws into the catch below, which reports false.
				        var banDurationLeftInSeconds = Convert.ToInt32(json["remainingBanDuration"]);
				        var isWarning = Convert.ToInt32(json["showWarning"]);
				        var isBanStart = Convert.ToInt32(json["showBanStarted"]);
				        var isBanFinished = Convert.ToInt32(json["showBanFinished"]);
				        var totalBanDurationInSeconds = Convert.ToInt32(json["totalBanDuration"]);

				        if (type == PlayFabFriendsCtrl.ReportType.ChatReport)
				        {
					        IsChatBanned = banDurationLeftInSeconds > 0;
					        // Divided by 1000 before use as seconds: a raw 90000 gives a 90-second
					        // countdown, while a raw 500 gives 0 even though the banned flag is
					        // true.
					        ChatBanDuration = banDurationLeftInSeconds / 1000;
							ChatBanTotalDuration = totalBanDurationInSeconds / 1000;
				        }
				        else
				        {
					        IsIngameBanned = banDurationLeftInSeconds > 0;
					        IngameBanDuration = banDurationLeftInSeconds / 1000;
					        IngameBanTotalDuration = totalBanDurationInSeconds / 1000;

					        // A running in-game ban is pushed to the matchmaking penalty, and the
					        // match buttons are refreshed only when their controller exists.
					        if (IngameBanDuration > 0)
					        {
						        MatchingPunishManager.UpdatePenaltyDate(IngameBanDuration);
						        if(MatchButtonController.Instance != null)
						        {
								    MatchButtonController.Instance.RefreshMatchButtonsStateWithCharacter();
								    MatchButtonController.Instance.UpdateMatchButtons();
						        }						        
					        }
				        }
				        
				        if (banDurationLeftInSeconds > 0)
				        {
					        if(type == PlayFabFriendsCtrl.ReportType.ChatReport)
					        {	
						        // A timer that is already running is not restarted; it keeps
						        // counting from the newly written duration.
						        if (chatBanCoroutine == null)
						        {
							        chatBanCoroutine = CoroutinesHelper.StartCoroutine(ChatBanTimerCoroutine());
						        }
					        }
					        else
					        {
						        if (ingameBanCoroutine == null)
						        {
							        ingameBanCoroutine = CoroutinesHelper.StartCoroutine(IngameBanTimerCoroutine());
						        }
					        }
				        }
				        else
				        {
					        // With no time left, any running timer for this kind stops, and the
					        // other kind's timer is left alone.
					        if (type == PlayFabFriendsCtrl.ReportType.ChatReport)
					        {
						        if (chatBanCoroutine != null)
						        {
							        CoroutinesHelper.StopCoroutine(chatBanCoroutine);
							        chatBanCoroutine = null;
						        }
					        }
					        else
					        {
						        if (ingameBanCoroutine != null)
						        {
							        CoroutinesHelper.StopCoroutine(ingameBanCoroutine);
							        ingameBanCoroutine = null;
						        }
					        }
				        }

				        var totalBanDurationForType = type == PlayFabFriendsCtrl.ReportType.ChatReport
					        ? ChatBanTotalDuration
					        : IngameBanTotalDuration;

				        // Each flag counts as set when nonzero, and all three can fire from one
				        // reply in the order warning, finished, started. Hours are whole and
				        // truncated, so a total of 5400 seconds shows as 1.
				        if (isWarning != 0)
				        {
					        UIAlertView.ShowNotification(string.Format(Localization.Get((type==PlayFabFriendsCtrl.ReportType.ChatReport)?
						        "reports_chat_warning_message":"reports_ingame_warning_message"), totalBanDurationForType/3600));
				        }
				        if (isBanFinished != 0)
				        {
					        UIAlertView.ShowNotification(type == PlayFabFriendsCtrl.ReportType.ChatReport ? "reports_chat_ban_finished_message":"reports_ingame_ban_finished_message");
				        }
				        if (isBanStart != 0)
				        {
					        UIAlertView.ShowNotification (string.Format(Localization.Get((type == PlayFabFriendsCtrl.ReportType.ChatReport)? 
						        "reports_chat_ban_message":"reports_ingame_ban_message"), totalBanDurationForType/3600));
				        }
				        callBack?.Invoke(true);
			        }
			        else
			        {
				        Core.Debug.LogErrorPlayFab(result.FunctionResult);
						callBack?.Invoke(false);
			        }
		        }
		        catch (Exception exp)
		        {
			        callBack?.Invoke(false);
			        Core.Debug.LogErrorPlayFab("GetPlayerReportState parse: " + result.FunctionResult + " || " + exp);
		        }
	        };

	        // Request failures report false and leave every ban value as it was.
	        Action<PlayFabError> errorCallBack = (error) =>
	        {
				callBack?.Invoke(false);
		        PlayFabErrorCtrl.onError(error);
	        };

	        PlayFabClientAPI.ExecuteCloudScript(request, callbackAction, errorCallBack);
        }

        #endregion
    }
}
