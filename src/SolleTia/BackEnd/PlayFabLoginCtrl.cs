/*
 * Holds the PlayFab session for the local player and offers registration and login by username,
 * email, Game Center, Google Play Games and device id. Successful logins go through LoginCallBack
 * or RegisterCallBack, or an equivalent inline handler for device ids. These store PlayFabId,
 * SessionTicket and IsNewlyCreated, pass the caller's callback on to
 * PlayFabAccountCtrl.UpdateAccountInfo and record statistics. Most failures go through
 * ErrorLoginCallback, which answers the caller first. LogOut clears the session and then notifies
 * each dependent subsystem and the onLogOut event.
 */
using System;
using Core;
using Core.Metrica;
using Core.PlayFab;
using Core.PlayFab.Structures;
using GooglePlayGames;
using JetBrains.Annotations;
using Network;
using Network.Logins;
using Network.Purchases;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

#pragma warning disable 1591

namespace SolleTia.BackEnd
{
    public static class PlayFabLoginCtrl
    {
        //Никакие данные-запросы для игрока не надо делать - он не залогинен
        public static bool IsLogged => PlayFabClientAPI.IsClientLoggedIn();
        public static string SessionTicket { get; private set; }
        /// <summary>
        /// Every assignment, including the empty string on logout, is copied into
        /// SettingsCtrl.currentUserId.
        /// </summary>
        public static string PlayFabId
        {
            get => _playFabId;
            private set
            {
                _playFabId = value;
                SettingsCtrl.currentUserId = value;
            }
        }
        
        /// <summary>
        /// Raised by LogOut after the session fields are cleared and the subsystems have been told;
        /// PlayFabHeroRotationCtrl subscribes its Reset here.
        /// </summary>
        public static Action onLogOut;

        private static string _playFabId;
        /// <summary>
        /// Used by OnGameCenterTokenGeted for both outcomes; when it is null, a failed token result
        /// reaches no callback.
        /// </summary>
        private static PlayFabCtrl.CallBackWithError _loginWithGameCentrCallBack;
        /// <summary>
        /// Set from the login result, forced to true after registration and cleared on logout.
        /// </summary>
        public static bool IsNewlyCreated;

        /// <summary>
        /// The session fields are cleared first, so every subsystem notified below and every
        /// onLogOut subscriber already sees an empty PlayFabId; PlayFabCtrl.ProcessChange runs
        /// last.
        /// </summary>
        public static void LogOut(bool unlinkDevice)
        {
            PlayFabId = "";
            SessionTicket = "";
            IsNewlyCreated = false;
            PurchaseTicketsContainer.OnLogOut();
            PlayFabAccountCtrl.OnLogOut();
            PlayFabUserNameCtrl.OnLogOut();
            PlayFabSeasonCtrl.OnLogOut();
            PlayFabBanCtrl.OnLogOut();
            PhotonChatCtrl.LogOut();
            IOSSupprot.Break();
            AndroidSupport.Break();
            EquipmentManager.OnLogOut();
            PlayFabEquipmentCtrl.OnLogOut();
            UI.UGUI.TutorialManager.OnLogout();
            UnlockableItemsManager.OnLogout();
            onLogOut?.Invoke();
            PlayFabCtrl.ProcessChange();
        }
        
        
        /// <summary>
        /// Авторизация на плейфаб нативная, на выходе статус и ошибка выводиться через уже привычные компоненты
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="email"></param>
        /// <param name="password"></param>
        /// <param name="callbackWithError"></param>
        public static void RegisterUserToPlayFab(string userName, string email, string password,
            PlayFabCtrl.CallBackWithError callbackWithError)
        {
            void Successed(RegisterPlayFabUserResult registerPlayFabUserResult)
            {
                // Registration returns its own session ticket, so no separate login follows, and
                // the account is always counted as created.
                RegisterCallBack(registerPlayFabUserResult, callbackWithError, StatisticCtrl.AccountAuthenticationType.Standart);
            }
            
            void Error(PlayFabError playFabError)
            {
                ErrorLoginCallback(playFabError, callbackWithError, StatisticCtrl.AccountAuthenticationType.Standart);
            }
            
            // метод регистрации игрока на плейфабе по его имени, почте и паролю
            PlayFabClientAPI.RegisterPlayFabUser(new RegisterPlayFabUserRequest
            {
                TitleId = PlayFabSettings.TitleId,
                Username = userName,
                Email = email,
                Password = password,
                RequireBothUsernameAndEmail = true,
                DisplayName = userName
            }, Successed, Error);
        }

        /// <summary>
        /// Username and password login; success and failure both use the Standart statistics type.
        /// </summary>
        public static void LoginWithPlayFab(string userName, string password,
            PlayFabCtrl.CallBackWithError callbackWithError)
        {
            void Successed(LoginResult loginResult)
            {
                LoginCallBack(loginResult, callbackWithError, StatisticCtrl.AccountAuthenticationType.Standart);
            }

            void Error(PlayFabError playFabError)
            {
                ErrorLoginCallback(playFabError, callbackWithError, StatisticCtrl.AccountAuthenticationType.Standart);
            }

            PlayFabClientAPI.LoginWithPlayFab(new LoginWithPlayFabRequest
            {
                TitleId = PlayFabSettings.TitleId,
                Username = userName,
                Password = password
            }, Successed, Error);
        }

        /// <summary>
        /// The token is sent as the Game Center PlayerId; with createAccountIfNotExist, an unknown
        /// player gets a new account.
        /// </summary>
        public static void LoginWithPlayFabGameCenter(string token, PlayFabCtrl.CallBackWithError callbackWithError,
            bool createAccountIfNotExist = true)
        {
            void Successed(LoginResult loginResult)
            {
                LoginCallBack(loginResult, callbackWithError, StatisticCtrl.AccountAuthenticationType.GameCenter);
            }

            void Error(PlayFabError playFabError)
            {
                ErrorLoginCallback(playFabError, callbackWithError, StatisticCtrl.AccountAuthenticationType.GameCenter);
            }

            PlayFabClientAPI.LoginWithGameCenter(new LoginWithGameCenterRequest
            {
                TitleId = PlayFabSettings.TitleId,
                PlayerId = token,
                CreateAccount = createAccountIfNotExist
            }, Successed, Error);
        }

        /// <summary>
        /// Activates Android support first, then logs in with a Play Games server auth code,
        /// signing in the local social user first when needed.
        /// </summary>
        public static void LoginWithPlayFabAndroid(
            PlayFabCtrl.CallBackWithError callbackWithError,
            bool createAccountIfNotExist = true,
			bool useSilent = false
        )
        {
			AndroidSupport.Activate();
			
			void Authenticate()
			{
				// Read only after the social user is authenticated, because each call of
				// Authenticate follows either the authenticated check or a successful sign-in.
				var serverAuthCode = PlayGamesPlatform.Instance.GetServerAuthCode();

				var googleData = new LoginWithGoogleAccountRequest
				{
					TitleId = PlayFabSettings.TitleId,
					ServerAuthCode = serverAuthCode,
					CreateAccount = createAccountIfNotExist
				};
				
				void Successed(LoginResult loginResult)
				{
					LoginCallBack(loginResult, callbackWithError, StatisticCtrl.AccountAuthenticationType.GooglPlay);
				}
			
				void Error(PlayFabError playFabError)
				{
					// Unlike the other logins, this error goes straight to the caller, with no
					// ProcessChange, error report or failure statistic.
					callbackWithError.Invoke(false, $"ERROR: {playFabError.Error} {playFabError.ErrorMessage}");
				}
				
				PlayFabClientAPI.LoginWithGoogleAccount(googleData, Successed, Error);
			}
			

			if (Social.localUser.authenticated)
			{
				Authenticate();
			}
			else
			{
				// Silent sign-in is tried only when it is requested and the social user is a Play
				// Games user; true is passed as the second Authenticate argument.
				if (useSilent && Social.localUser is PlayGamesLocalUser playGamesLocalUser)
				{
					playGamesLocalUser.Authenticate(
						(success, msg) =>
						{
							if (success)
							{
								Authenticate();
								// The connect metric is reported right after the PlayFab login
								// starts, before its result is known.
								Metrica.ReportEventPlayGamesConnect();
							}
							else
							{
								Core.Debug.Log("GoogleLoginLog: Google Failed to Authroize your login: " + msg);
								callbackWithError.Invoke(false, "Google Failed to Authroize your login: " + msg);
							}
						},
						true
					);
				}
				else
				{
				    // The default sign-in path, also taken when useSilent is true but the user is
				    // not a PlayGamesLocalUser.
				    Social.localUser.Authenticate( 
				        (bool success, string msg) => {
				            if (success)
				            {
				                Authenticate();
				                Metrica.ReportEventPlayGamesConnect();
				            }
				            else 
				            {
				                Core.Debug.Log("GoogleLoginLog: Google Failed to Authroize your login: " + msg);
				                callbackWithError.Invoke(false, "Google Failed to Authroize your login: " + msg);
				            }
				        }
				    );
				}
			}	
        }

        public static void LoginWithPlayFabEmail(string email, string password,
            PlayFabCtrl.CallBackWithError callbackWithError)
        {
            void Successed(LoginResult loginResult)
            {
                LoginCallBack(loginResult, callbackWithError, StatisticCtrl.AccountAuthenticationType.Standart);
            }

            void Error(PlayFabError playFabError)
            {
                ErrorLoginCallback(playFabError, callbackWithError, StatisticCtrl.AccountAuthenticationType.Standart);
            }

            PlayFabClientAPI.LoginWithEmailAddress(new LoginWithEmailAddressRequest
            {
                TitleId = PlayFabSettings.TitleId,
                Email = email,
                Password = password
            }, Successed, Error);
        }

        /// <summary>
        /// Fails at once through the callback and sends no request.
        /// </summary>
        public static void LoginWithGameCenter(PlayFabCtrl.CallBackWithError callBack)
        {
            callBack.Invoke(false, "Game Center work only on IOS!");
        }

        public static void LoginWithDeviceId(string deviceId, PlayFabCtrl.CallBackWithError callBack,
            bool createAccountIfNotExist = true)
        {
            
            Action<LoginResult> Successed = result =>
            {
                PlayFabId = result.PlayFabId;
                SessionTicket = result.SessionTicket;
                
                PlayFabId = result.PlayFabId;
                SessionTicket = result.SessionTicket;

                IsNewlyCreated = result.NewlyCreated;
                // The device id is stored only after a successful login, and account info is
                // refreshed with the link flag false, while LoginCallBack defaults it to true.
                DeviceIdController.SetCurrentDeviceId(deviceId);
                PlayFabAccountCtrl.UpdateAccountInfo(callBack, false);
                
                if (result.NewlyCreated)
                {
                    StatisticCtrl.AccauntCreated(StatisticCtrl.AccountAuthenticationType.DeviceId);
                }
                else
                {
                    StatisticCtrl.AccountLogin(StatisticCtrl.AccountAuthenticationType.DeviceId);
                }
            };

            Action<PlayFabError> Error = error =>
            {
                // The error is reported before the optional callback, which is null-checked here.
                PlayFabErrorCtrl.onError(error);
                if (callBack != null)
                {
                    callBack.Invoke(false, PlayFabErrorCtrl.ParsePlayFabError(error));
                }
                StatisticCtrl.AccountNotLogin(StatisticCtrl.AccountAuthenticationType.VKontakte);
            };


            // iOS and macOS players use the iOS device id call and Android uses its own; on any
            // other platform no request is made and the callback is never invoked.
            if (Application.platform == RuntimePlatform.IPhonePlayer
                || Application.platform == RuntimePlatform.OSXPlayer)
            {
                Core.Debug.LogPlayFab("=====IOS SPECIFIC DEVICE LOGIN");
                PlayFabClientAPI.LoginWithIOSDeviceID(new LoginWithIOSDeviceIDRequest
                {
                    TitleId = PlayFabSettings.TitleId,
                    DeviceId = deviceId,
                    CreateAccount = createAccountIfNotExist
                }, Successed, Error);
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                Core.Debug.LogPlayFab("=====ANDROID SPECIFIC DEVICE LOGIN");
                PlayFabClientAPI.LoginWithAndroidDeviceID(new LoginWithAndroidDeviceIDRequest
                {
                    TitleId = PlayFabSettings.TitleId,
                    AndroidDeviceId = deviceId,
                    CreateAccount = createAccountIfNotExist
                }, Successed, Error);
            }
        }

        /// <summary>
        /// Shared success path: stores the session and passes the caller's callback to
        /// UpdateAccountInfo instead of answering it here.
        /// </summary>
        static void LoginCallBack(LoginResult loginResult, PlayFabCtrl.CallBackWithError callBack, 
            StatisticCtrl.AccountAuthenticationType statisticType, bool linkDevice = true)
        {
            PlayFabId = loginResult.PlayFabId;
            SessionTicket = loginResult.SessionTicket;
            IsNewlyCreated = loginResult.NewlyCreated;

            PlayFabAccountCtrl.UpdateAccountInfo(callBack, linkDevice);
            // NewlyCreated decides between the created and login statistics.
            if (loginResult.NewlyCreated)
            {
                StatisticCtrl.AccauntCreated(statisticType);
            }
            else
            {
                StatisticCtrl.AccountLogin(statisticType);
            }
        }

        static void RegisterCallBack(RegisterPlayFabUserResult registerPlayFabUserResult,
            PlayFabCtrl.CallBackWithError callBack, StatisticCtrl.AccountAuthenticationType statisticType, bool linkDevice = true)
        {
            PlayFabId = registerPlayFabUserResult.PlayFabId;
            SessionTicket = registerPlayFabUserResult.SessionTicket;
            IsNewlyCreated = true;

            PlayFabAccountCtrl.UpdateAccountInfo(callBack, linkDevice);
            StatisticCtrl.AccauntCreated(statisticType);
        }

        /// <summary>
        /// Answers the caller with the parsed error first, then runs ProcessChange; the error
        /// report and the failure statistic follow only for codes outside the four listed.
        /// </summary>
        static void ErrorLoginCallback(PlayFabError playFabError, PlayFabCtrl.CallBackWithError callbackWithError,
            StatisticCtrl.AccountAuthenticationType statisticType)
        {
            callbackWithError.Invoke(false, PlayFabErrorCtrl.ParsePlayFabError(playFabError));
            PlayFabCtrl.ProcessChange();
            //Не надо репортить ошибки для этих ошибок на плеризме
            switch (playFabError.Error)
            {
                case PlayFabErrorCode.InvalidParams:  case PlayFabErrorCode.AccountNotFound:  case PlayFabErrorCode.AccountBanned:  case PlayFabErrorCode.InvalidEmailOrPassword:
                    return;
            }

            PlayFabErrorCtrl.onError(playFabError);
            StatisticCtrl.AccountNotLogin(statisticType);
        }

        /// <summary>
        /// The stored device id is cleared locally before the unlink request, so it is gone even if
        /// the request fails. Success results are ignored, and other platforms send nothing.
        /// </summary>
        private static void UnlinkDevice()
        {
            var deviceId = DeviceIdController.GetCurrentDeviceId();
            DeviceIdController.ClearCurrentDeviceId();
            
            Action<PlayFabError> Error = error => { PlayFabErrorCtrl.onError(error); };
            
            if (Application.platform == RuntimePlatform.IPhonePlayer
                || Application.platform == RuntimePlatform.OSXPlayer)
            {
                PlayFabClientAPI.UnlinkIOSDeviceID(new UnlinkIOSDeviceIDRequest
                {
                    DeviceId = deviceId
                }, result => { }, Error);
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                PlayFabClientAPI.UnlinkAndroidDeviceID(new UnlinkAndroidDeviceIDRequest
                {
                    AndroidDeviceId = deviceId
                }, result => { }, Error);
            }
        }

        /// <summary>
        /// On success, the Game Center token from IOSSupprot goes to LoginWithPlayFabGameCenter
        /// with the stored callback. On failure, the stored callback, if any, gets the message and
        /// the failure statistic is recorded.
        /// </summary>
        private static void OnGameCenterTokenGeted(bool value, string errorMessage, bool ignoreErrorProcess = false)
        {
            if (value)
            {
                LoginWithPlayFabGameCenter(IOSSupprot.Token, _loginWithGameCentrCallBack);
            }
            else
            {
                if (_loginWithGameCentrCallBack != null)
                {
                    _loginWithGameCentrCallBack.Invoke(false, errorMessage);
                    StatisticCtrl.AccountNotLogin(StatisticCtrl.AccountAuthenticationType.GameCenter);
                }
            }
        }
    }
}
