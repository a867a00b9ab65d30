/*
 * Lets a player who counts as an administrator ask a cloud script function to ban another player
 * by PlayFab id. Admin status depends only on a flag key in read-only user data that is loaded
 * elsewhere, so it reads false until login and that data exist.
 */
using System;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;

namespace SolleTia.BackEnd
{
	public class PlayFabAdminCtrl
	{
        #region FIELDS

        private const string ADMIN_FLAG = "admin";

        #endregion

		public static bool IsAdmin
		{
			get
			{
				if (!PlayFabCtrl.IsLogged)
					return false;
				
				// Only the key's presence matters; its value is never read.
				if (PlayFabUserInfoCtrl.userReadOnlyData == null || !PlayFabUserInfoCtrl.userReadOnlyData.ContainsKey(ADMIN_FLAG))
					return false;

				return true;
			}
		}
		
		public static void AddBun(string playFabIdForBan, Action<bool> callBack)
		{
			// Non-admins return at once and the callback is never invoked.
			if (!IsAdmin) return;
			
			var request = new ExecuteCloudScriptRequest();
			request.FunctionName = "adminBanUser";
            request.FunctionParameter = new { AttackPlayFabID = playFabIdForBan };
			
			Action<ExecuteCloudScriptResult> resultCallback = (result) =>
			{
				try
				{
					var json = result.FunctionResult as JsonObject;

					// A null result makes this indexer throw, and the catch below turns that into
					// a false callback.
					if (json["status"] as string == "OK")
					{
						callBack?.Invoke(true);
					}
					else
					{
						callBack?.Invoke(false);
						UnityEngine.Debug.LogError(result.FunctionResult);
					}
				}
				catch (Exception exp)
				{
					callBack?.Invoke(false);
					UnityEngine.Debug.LogError("AddBun parse: " + result.FunctionResult + " || " + exp);
				}
			};

			Action<PlayFabError> errorCallBack = (error) =>
			{
				callBack?.Invoke(false);
				PlayFabErrorCtrl.onError(error);
                PlayFabErrorCtrl.TryShowErrorNotification(error);
            };
			PlayFabClientAPI.ExecuteCloudScript(request, resultCallback,errorCallBack);
		}
	}
}
