#define USE_AUTO_LINK
#define USE_AUTO_UNLINK

using System;
using Core.Metrica;
using PlayFab;
using PlayFab.ClientModels;
using UI.UGUI;
using Network.Logins;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace SolleTia.BackEnd
{
    public static class PlayFabAccountCtrl
    {
        #region PROPERTIES

        public static UserAccountInfo accountInfo;

        #endregion

        #region METHODS: PUBLIC

        public static void OnLogOut()
        {
            accountInfo = null;
        }

        public static bool IsGuestOnlyAccount()
        {
            if (accountInfo == null)
                return false;

            return accountInfo.GameCenterInfo == null && accountInfo.CustomIdInfo == null &&
                   accountInfo.GoogleInfo == null && accountInfo.Username == null;
        }
        
        public static void SendRecoverPasswordRequest(string email, PlayFabCtrl.CallBackWithError callback)
        {
	        Action<PlayFabError> errorCallBack = (error) =>
	        {
		        PlayFabErrorCtrl.onError(error);
				callback?.Invoke(false, PlayFabErrorCtrl.ParsePlayFabError(error));
	        };
	        
	        var request = new SendAccountRecoveryEmailRequest()
	        {
				Email = email,
				TitleId = PlayFab.PlayFabSettings.TitleId,
	        };
	        
	        PlayFabClientAPI.SendAccountRecoveryEmail(request, 
		        (result) =>
		        {
			        callback?.Invoke(true);
		        },
	        errorCallBack);
        }

        public static void AddPlayFabAccountToAccount(string username, string email, string password, PlayFabCtrl.CallBackWithError callback)
        {
	        Action<PlayFabError> errorCallBack = (error) =>
	        {
		        PlayFabErrorCtrl.onError(error);
		        callback?.Invoke(false, PlayFabErrorCtrl.ParsePlayFabError(error));
	        };
	        
	        var request = new AddUsernamePasswordRequest()
	        {
		        Username = username,
		        Email = email,
		        Password = password,
	        };
	        
	        PlayFabClientAPI.AddUsernamePassword(request,
				(result) =>
				{
					callback?.Invoke(true);
				},
				errorCallBack
			);
        }

        public static void UnlinkAccount(LinkedAccountUIHandler.LinkedAccountType type, PlayFabCtrl.CallBackWithError callback)
        {
#if USE_AUTO_UNLINK
            Action<PlayFabError> errorCallBack = (error) =>
            {
                PlayFabErrorCtrl.onError(error);
                callback?.Invoke(false, PlayFabErrorCtrl.ParsePlayFabError(error));
            };

            Core.Metrica.Metrica.ReportSocialConnect(type.ToString(), "disconnect");

            switch (type)
            {
                case LinkedAccountUIHandler.LinkedAccountType.AndroidDeviceAccount:

                    UnlinkAndroidDeviceIDRequest request = new UnlinkAndroidDeviceIDRequest()
                    {
                        AndroidDeviceId = PlayFabAccountCtrl.accountInfo.AndroidDeviceInfo.AndroidDeviceId
                    };

                    PlayFabClientAPI.UnlinkAndroidDeviceID(request, (result) =>
                    {
                        if (Application.platform == RuntimePlatform.Android)
                        {
                            DeviceIdController.ClearCurrentDeviceId();
                        }
                        
                        callback?.Invoke(true);
                    },
                    errorCallBack);
                    break;
                case LinkedAccountUIHandler.LinkedAccountType.GameCenterAccount:

                    UnlinkGameCenterAccountRequest GCrequest = new UnlinkGameCenterAccountRequest()
                    {

                    };

                    PlayFabClientAPI.UnlinkGameCenterAccount(GCrequest, (result) =>
                        {
                            callback?.Invoke(true);
                        },
                        errorCallBack);
                    break;
                case LinkedAccountUIHandler.LinkedAccountType.GoogleAccount:

                    UnlinkGoogleAccountRequest GDrequest = new UnlinkGoogleAccountRequest()
                    {

                    };

                    PlayFabClientAPI.UnlinkGoogleAccount(GDrequest, (result) =>
                        {
                            callback?.Invoke(true);
                        },
                        errorCallBack);
                    break;
                case LinkedAccountUIHandler.LinkedAccountType.iOsDeviceAccount:

                    UnlinkIOSDeviceIDRequest IODrequest = new UnlinkIOSDeviceIDRequest()
                    {
                        DeviceId = PlayFabAccountCtrl.accountInfo.IosDeviceInfo.IosDeviceId
                    };

                    PlayFabClientAPI.UnlinkIOSDeviceID(IODrequest, (result) =>
                    {
                        if (Application.platform == RuntimePlatform.IPhonePlayer)
                        {
                            DeviceIdController.ClearCurrentDeviceId();
                        }
                        
                        callback?.Invoke(true);
                    }, errorCallBack);
                    break;
                case LinkedAccountUIHandler.LinkedAccountType.VKAccount:
                    Core.Debug.LogError("Removed");
                    callback(true);
                    break;
                case LinkedAccountUIHandler.LinkedAccountType.SolletiaAccount:
                    break;
            }
#endif
        }

        public static void AutomaticUnlinkOtherDevices(UserAccountInfo accountInfo)
        {
#if USE_AUTO_UNLINK
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if (accountInfo.AndroidDeviceInfo != null)
                    UnlinkAccount(LinkedAccountUIHandler.LinkedAccountType.AndroidDeviceAccount, null);
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                if (accountInfo.IosDeviceInfo != null)
                    UnlinkAccount(LinkedAccountUIHandler.LinkedAccountType.iOsDeviceAccount, null);
            }

#endif
        }
        
        public static void UpdateAccountInfo(PlayFabCtrl.CallBackWithError callBack, bool linkAccount)
        {
			PlayFabErrorCtrl.AddDebugMessage("PF-UpdateAccountInfo");
			
            var request = new GetAccountInfoRequest()
            {
                PlayFabId = PlayFabCtrl.PlayFabId
            };

            Action<GetAccountInfoResult> onSuccessAction = (result) =>
            {
	            try
	            {
					var titleDisplayName = result.AccountInfo.TitleInfo.DisplayName;
					PlayFabUserNameCtrl.UserName = !string.IsNullOrEmpty(titleDisplayName) ? titleDisplayName : "";
					accountInfo = result.AccountInfo;
					
					if (accountInfo.GoogleInfo != null)
					{
						Metrica.LinkedAccount.Add("google");
					}
					
					if (accountInfo.FacebookInfo != null)
					{
						Metrica.LinkedAccount.Add("fb");
					}
					
					Metrica.CreatedAccount = accountInfo.Created.ToString();
		            Metrica.GetPlayerSegments();

					AutomaticUnlinkOtherDevices(accountInfo);

		            if (linkAccount)
		            {
			            AutomaticLinkDevice(callBack);
		            }
		            else
		            {
			            callBack?.Invoke(true);
		            }

					PlayFabCtrl.ProcessChange();
	            }
	            catch (Exception exp)
	            {
		            Core.Debug.LogErrorPlayFab("UpdateAccountInfo ERROR: " + exp);
		            PlayFabUserNameCtrl.UserName = "";
					callBack?.Invoke(false);
	            }
            };

            Action<PlayFabError> errorCallBack = (error) =>
            {
				PlayFabErrorCtrl.AddDebugMessage("PF-UpdateAccountInfo-error");
				
                PlayFabErrorCtrl.onError(error);
                callBack?.Invoke(false, PlayFabErrorCtrl.ParsePlayFabError(error));
				PlayFabCtrl.ProcessChange();
            };

            PlayFabClientAPI.GetAccountInfo(request, onSuccessAction, errorCallBack);
        }

        public static void AutomaticLinkDevice(PlayFabCtrl.CallBackWithError callback)
        {
#if USE_AUTO_LINK
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
            {
                PlayFabAccountCtrl.LinkAccount(LinkedAccountUIHandler.LinkedAccountType.iOsDeviceAccount, callback);
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                PlayFabAccountCtrl.LinkAccount(LinkedAccountUIHandler.LinkedAccountType.AndroidDeviceAccount, callback);
            }
#endif
        }

        public static void LinkAccount(LinkedAccountUIHandler.LinkedAccountType type, PlayFabCtrl.CallBackWithError callback)
        {
		    Action<PlayFabError> errorCallBack = (error) =>
            {
				PlayFabErrorCtrl.onError(error);
				callback?.Invoke(false, PlayFabErrorCtrl.ParsePlayFabError(error));
            };

            switch (type)
            {
                case LinkedAccountUIHandler.LinkedAccountType.AndroidDeviceAccount:

                    var androidGeneratedDeviceId = DeviceIdController.GenerateNewDeviceId();

                    LinkAndroidDeviceIDRequest request = new LinkAndroidDeviceIDRequest()
                    {
                        AndroidDeviceId = androidGeneratedDeviceId,
                        ForceLink = true
                    };

                    PlayFabClientAPI.LinkAndroidDeviceID(request,
                        (result) =>
                        {
                            DeviceIdController.SetCurrentDeviceId(androidGeneratedDeviceId);
                            callback?.Invoke(true);
                        },
                        errorCallBack
                    );
                    break;
                case LinkedAccountUIHandler.LinkedAccountType.GameCenterAccount:
                    _linkGameCentrCallBack = callback;
                    IOSSupprot.GetToken(LinkWithGameCenter);
                    break;
                case LinkedAccountUIHandler.LinkedAccountType.GoogleAccount:
                    _linkGoogleCallBack = callback;

                    AndroidSupport.Activate();
                    Action authenticate = () =>
                    {
						var code = PlayGamesPlatform.Instance.GetServerAuthCode();

						var linkRequest = new LinkGoogleAccountRequest()
						{
							ServerAuthCode = code
						};
						
						Action<LinkGoogleAccountResult> onSuccess = (linkResult) =>
						{
							Core.Debug.Log("Google account linked.");
							callback?.Invoke(true);
						};

						PlayFabClientAPI.LinkGoogleAccount(linkRequest, onSuccess, errorCallBack);
					};
	                if (Social.localUser.authenticated)
	                {
		                authenticate();
	                }
	                else
	                {            
		                Social.localUser.Authenticate(success =>
		                {
			                if (success)
			                {
				                authenticate();
			                }
			                else
			                {
				                Core.Debug.Log("GoogleLoginLog: Google Failed to Authroize your login");
				                callback(false);
			                }
		                });
	                }
                    break;
                case LinkedAccountUIHandler.LinkedAccountType.iOsDeviceAccount:

                    var iosGeneratedDeviceId = DeviceIdController.GenerateNewDeviceId();

                    LinkIOSDeviceIDRequest iosRequest = new LinkIOSDeviceIDRequest()
                    {
                        DeviceId = iosGeneratedDeviceId,
                        ForceLink = true
                    };
                    PlayFabClientAPI.LinkIOSDeviceID(iosRequest,
                        (result) =>
                        {
                            DeviceIdController.SetCurrentDeviceId(iosGeneratedDeviceId);
                            callback?.Invoke(true);
                        }, errorCallBack);
                    break;
                case LinkedAccountUIHandler.LinkedAccountType.VKAccount:
                    callback(false, "removeeed");
                    break;
                case LinkedAccountUIHandler.LinkedAccountType.SolletiaAccount:
                    break;
            }
        }

        #endregion

        #region PROCESS: LINK

        private static PlayFabCtrl.CallBackWithError _linkGameCentrCallBack;

        private static void LinkWithGameCenter(bool value, string errorMessage, bool ignoreErrorProcess = false)
        {
			
            if (value)
            {
                Action<PlayFabError> errorCallBack = (error) =>
                {
                    PlayFabErrorCtrl.onError(error);
                    _linkGameCentrCallBack?.Invoke(false, PlayFabErrorCtrl.ParsePlayFabError(error));
                };
				
				var request = new LinkGameCenterAccountRequest()
				{
					GameCenterId = IOSSupprot.Token,
					ForceLink = false
				};
				
				PlayFabClientAPI.LinkGameCenterAccount(request, 
                    (result) =>
                    {
                        _linkGameCentrCallBack?.Invoke(true);
                    },
                    errorCallBack);
            }
            else
            {
				_linkGameCentrCallBack?.Invoke(false, errorMessage);
			}
        }

        private static void LinkWithGoogleAccount(bool value, string errorMessage, bool ignoreProcessError = false)
        {
            if (value)
            {
                Core.Debug.LogError("Доделать линк гугл акка");
                _linkGoogleCallBack.Invoke(false, errorMessage);
            }
            else
            {
                _linkGoogleCallBack.Invoke(false, errorMessage);
            }
        }

        private static PlayFabCtrl.CallBackWithError _linkGoogleCallBack;

        private static PlayFabCtrl.CallBackWithError _linkVKCallBack;

        private static void LinkWithVkontakte(string userId, PlayFabCtrl.CallBackWithError callback)
        {
            Action<PlayFabError> errorCallBack = (error) =>
            {
                PlayFabErrorCtrl.onError(error);
                callback?.Invoke(false, PlayFabErrorCtrl.ParsePlayFabError(error));
            };
			
            var request = new LinkCustomIDRequest()
            {
                CustomId = userId,
                ForceLink = false
            };
			
            PlayFabClientAPI.LinkCustomID(request,
                    (result) =>
                    {
                        callback?.Invoke(true);
                    },
                    errorCallBack
            );
        }
        #endregion
    }
}
