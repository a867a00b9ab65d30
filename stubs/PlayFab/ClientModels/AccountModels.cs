// Stand-in for PlayFab's client SDK (PlayFab.ClientModels): the sign-in, registration, link and account models that the game uses.
using System;
using PlayFab.SharedModels;

namespace PlayFab.ClientModels
{
    /// <summary>
    /// PlayFab's LoginResult also returns LastLoginTime, an EntityToken and an InfoResultPayload;
    /// this stub keeps only these three fields.
    /// </summary>
    public class LoginResult : PlayFabResultCommon
    {
        public string PlayFabId;
        public string SessionTicket;
        public bool NewlyCreated;
    }

    public class LoginWithAndroidDeviceIDRequest : PlayFabRequestCommon
    {
        public string TitleId;
        public string AndroidDeviceId;
        public bool? CreateAccount;
    }

    public class LoginWithIOSDeviceIDRequest : PlayFabRequestCommon
    {
        public string TitleId;
        public string DeviceId;
        public bool? CreateAccount;
    }

    public class LoginWithEmailAddressRequest : PlayFabRequestCommon
    {
        public string TitleId;
        public string Email;
        public string Password;
    }

    public class LoginWithPlayFabRequest : PlayFabRequestCommon
    {
        public string TitleId;
        public string Username;
        public string Password;
    }

    public class LoginWithGoogleAccountRequest : PlayFabRequestCommon
    {
        public string TitleId;
        public string ServerAuthCode;
        public bool? CreateAccount;
    }

    public class LoginWithGameCenterRequest : PlayFabRequestCommon
    {
        public string TitleId;
        public string PlayerId;
        public bool? CreateAccount;
    }

    public class RegisterPlayFabUserRequest : PlayFabRequestCommon
    {
        public string TitleId;
        public string Username;
        public string Email;
        public string Password;
        public bool? RequireBothUsernameAndEmail;
        public string DisplayName;
    }

    public class RegisterPlayFabUserResult : PlayFabResultCommon
    {
        public string PlayFabId;
        public string SessionTicket;
    }

    public class AddUsernamePasswordRequest : PlayFabRequestCommon
    {
        public string Username;
        public string Email;
        public string Password;
    }

    /// <summary>
    /// Empty in this stub; PlayFab's result carries the Username that was added.
    /// </summary>
    public class AddUsernamePasswordResult : PlayFabResultCommon
    {
    }

    public class SendAccountRecoveryEmailRequest : PlayFabRequestCommon
    {
        public string TitleId;
        public string Email;
    }

    public class SendAccountRecoveryEmailResult : PlayFabResultCommon
    {
    }

    public class UpdateUserTitleDisplayNameRequest : PlayFabRequestCommon
    {
        public string DisplayName;
    }

    public class UpdateUserTitleDisplayNameResult : PlayFabResultCommon
    {
        public string DisplayName;
    }

    public class GetAccountInfoRequest : PlayFabRequestCommon
    {
        public string PlayFabId;
        public string TitleDisplayName;
    }

    public class GetAccountInfoResult : PlayFabResultCommon
    {
        public UserAccountInfo AccountInfo;
    }

    public class UserAccountInfo
    {
        public string PlayFabId;
        public string Username;
        public DateTime Created;
        public UserTitleInfo TitleInfo;
        public UserAndroidDeviceInfo AndroidDeviceInfo;
        public UserIosDeviceInfo IosDeviceInfo;
        public UserCustomIdInfo CustomIdInfo;
        public UserGoogleInfo GoogleInfo;
        public UserGameCenterInfo GameCenterInfo;
        public UserFacebookInfo FacebookInfo;
    }

    public class UserTitleInfo
    {
        public string DisplayName;
    }

    public class UserAndroidDeviceInfo
    {
        public string AndroidDeviceId;
    }

    public class UserIosDeviceInfo
    {
        public string IosDeviceId;
    }

    /// <summary>
    /// Empty in this stub, while PlayFab's class holds the linked CustomId.
    /// </summary>
    public class UserCustomIdInfo
    {
    }

    /// <summary>
    /// Empty in this stub, while PlayFab's class holds the linked account's GoogleId, email, name
    /// and locale.
    /// </summary>
    public class UserGoogleInfo
    {
    }

    /// <summary>
    /// Empty in this stub, while PlayFab's class holds the linked GameCenterId.
    /// </summary>
    public class UserGameCenterInfo
    {
    }

    /// <summary>Never set here: the game does not sign in with this provider.</summary>
    public class UserFacebookInfo
    {
    }

    public class LinkAndroidDeviceIDRequest : PlayFabRequestCommon
    {
        public string AndroidDeviceId;
        public bool? ForceLink;
    }

    public class LinkAndroidDeviceIDResult : PlayFabResultCommon
    {
    }

    public class LinkIOSDeviceIDRequest : PlayFabRequestCommon
    {
        public string DeviceId;
        public bool? ForceLink;
    }

    public class LinkIOSDeviceIDResult : PlayFabResultCommon
    {
    }

    public class LinkCustomIDRequest : PlayFabRequestCommon
    {
        public string CustomId;
        public bool? ForceLink;
    }

    public class LinkCustomIDResult : PlayFabResultCommon
    {
    }

    public class LinkGameCenterAccountRequest : PlayFabRequestCommon
    {
        public string GameCenterId;
        public bool? ForceLink;
    }

    public class LinkGameCenterAccountResult : PlayFabResultCommon
    {
    }

    public class LinkGoogleAccountRequest : PlayFabRequestCommon
    {
        public string ServerAuthCode;
    }

    public class LinkGoogleAccountResult : PlayFabResultCommon
    {
    }

    public class UnlinkAndroidDeviceIDRequest : PlayFabRequestCommon
    {
        public string AndroidDeviceId;
    }

    public class UnlinkAndroidDeviceIDResult : PlayFabResultCommon
    {
    }

    public class UnlinkIOSDeviceIDRequest : PlayFabRequestCommon
    {
        public string DeviceId;
    }

    public class UnlinkIOSDeviceIDResult : PlayFabResultCommon
    {
    }

    public class UnlinkGameCenterAccountRequest : PlayFabRequestCommon
    {
    }

    public class UnlinkGameCenterAccountResult : PlayFabResultCommon
    {
    }

    public class UnlinkGoogleAccountRequest : PlayFabRequestCommon
    {
    }

    public class UnlinkGoogleAccountResult : PlayFabResultCommon
    {
    }

    public class GetPhotonAuthenticationTokenRequest : PlayFabRequestCommon
    {
        public string PhotonApplicationId;
    }

    public class GetPhotonAuthenticationTokenResult : PlayFabResultCommon
    {
        public string PhotonCustomAuthenticationToken;
    }
}
