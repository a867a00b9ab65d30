/*
 * Keeps the player's display name and the paid-rename state in static fields and changes them
 * through PlayFab. The UserName setter is the single place the name is stored: it trims the value,
 * notifies onChangeName listeners and forwards non-empty names to DeviceIdController.
 * ChangeDisplayName lets the first rename through free and charges later ones through a cloud
 * script once the name update has succeeded. The rename count is kept in public user data, which
 * ConfigureChangeNameStateWithUserData reads back.
 */
using System;
using PlayFab.ClientModels;
using static Core.Debug;
using UnityHelpers;
using System.Collections.Generic;
using Network.Logins;
using PlayFab;
using UI.UGUI;
using Core.Metrica;

namespace SolleTia.BackEnd
{
public static class PlayFabUserNameCtrl {

    public static bool ChangeNameWindowViewed { get; private set; }
    public static int ChangeNameCount { get; private set; }
    public static System.Action<string> onChangeName;

    public static string UserName
    {
        get => _userName; 
        set
        {
            // Trimming null keeps null. Listeners are told even when the name becomes empty, but
            // only a non-empty name reaches the device account.
            _userName = value?.Trim();
            onChangeName?.Invoke(_userName);
            if (!string.IsNullOrEmpty(_userName))
            {
                DeviceIdController.SetAccountName(_userName);
            }
        }
    }

    static string _userName = "";

    /// <summary>
    /// Resets local state only; nothing is sent to the server.
    /// </summary>
    public static void OnLogOut()
    {
        UserName = "";
        ChangeNameCount = 0;
        ChangeNameWindowViewed = false;
    }

    /// <summary>
    /// Sets the display name without any price check. On failure the callback gets the parsed error
    /// text and true as its third argument.
    /// </summary>
    public static void AddNameToAccount(string name, PlayFabCtrl.CallBackWithError callBack)
    {
        var request = new UpdateUserTitleDisplayNameRequest()
        {
            DisplayName = name
        };

        Action<UpdateUserTitleDisplayNameResult> onSuccess = (result) => {
            UserName = result.DisplayName;
            callBack?.Invoke(true, null, false);
        };

        Action<PlayFabError> onError = (error) => {
            PlayFabErrorCtrl.onError(error);
            callBack?.Invoke(false, PlayFabErrorCtrl.ParsePlayFabError(error), true);
        };

        PlayFabClientAPI.UpdateUserTitleDisplayName(request, onSuccess, onError);
    }

    public static void ChangeDisplayName(string name, PlayFabCtrl.CallBackWithError callBack)
    {
        // int.Parse throws if the changeNamePrice title data value is missing or not numeric,
        // before any request is made.
        int changeNamePrice  = int.Parse(PlayFabTitleDataCtrl.GetTitleDataValue("changeNamePrice"));
        int playerBills = PlayFabUserInfoCtrl.GetCurrency("MO");

        // The first rename is free; later ones need the cached MO balance to reach the price. For
        // example, a price of 100 with 80 held stops here.
        if(!(ChangeNameCount == 0 || changeNamePrice <= playerBills))
        {
            callBack?.Invoke(false, Localization.Get("change_name_not_enough_bills", true), false);
            return;
        }

        var request = new UpdateUserTitleDisplayNameRequest()
        {
            DisplayName = name
        };

        Action<UpdateUserTitleDisplayNameResult> onSuccess = (result) => 
        {
            UserName = result.DisplayName;
            // Charging starts only after the name has already changed, and success is reported
            // below without waiting for it. On an OK status, currency and profile are refreshed.
            if (ChangeNameCount > 0)
            {
                var executeCloudScriptBuilder = new ExecuteCloudScriptRequest
                {
                    FunctionName = "payForChangeNameFeature"
                };

                Action<ExecuteCloudScriptResult> onSubstractBills = (substractBillsResult) => {
                    try
                    {
                        var substractBillsResultPayload = substractBillsResult.FunctionResult as PlayFab.Json.JsonObject;
                        if ((substractBillsResultPayload["status"] as string) == "OK")
                        {
                            Metrica.ReportEventHardCurrency(-changeNamePrice, "ChangeName", Metrica.CurrencyCategory.OTHER, new string[] { "Profile"});
                            Metrica.ReportChangeName();
                            PlayFabUserInfoCtrl.UpdateUserInfo(null, true, false);
                        }
                        else
                        {
                            LogErrorPlayFab(substractBillsResult.FunctionResult);
                        }
                    }
                    catch (Exception e)
                    {
                        LogErrorPlayFab("payForChangeNameFeature parse: " + substractBillsResult.FunctionResult + " || " + e);
                    }
                };

                PlayFabClientAPI.ExecuteCloudScript(executeCloudScriptBuilder, onSubstractBills, PlayFabErrorCtrl.onError);
            }
            // The count goes from 0 to 1 after the free rename, so every later call takes the paid
            // path.
            SaveChangeNameState(true, ChangeNameCount+1);
            callBack?.Invoke(true, null, false);
        };

        Action<PlayFabError> onError = (error) => {
            PlayFabErrorCtrl.onError(error);
            callBack?.Invoke(false, PlayFabErrorCtrl.ParsePlayFabError(error), true);
        };

        PlayFabClientAPI.UpdateUserTitleDisplayName(request, onSuccess, onError);
    }

    /// <summary>
    /// A null dictionary leaves the current state. The viewed flag depends only on the key being
    /// present, not on its value.
    /// </summary>
    public static void ConfigureChangeNameStateWithUserData(Dictionary<string, UserDataRecord> dataDictionary)
    {
        if (dataDictionary != null)
        {
            ChangeNameWindowViewed = dataDictionary.ContainsKey("changeNameViewed");
            ChangeNameCount = dataDictionary.ContainsKey("changeNameCount") ? Int32.Parse(dataDictionary["changeNameCount"].Value) : 0;
        }
    }

    /// <summary>
    /// Local fields change at once, and the server write sends no result to the caller. With viewed
    /// false, the viewed key is simply not written.
    /// </summary>
    public static void SaveChangeNameState(bool viewed, int count)
    {
        ChangeNameWindowViewed = viewed;
        ChangeNameCount = count;
        var data = new Dictionary<string, string>();
        if (ChangeNameWindowViewed)
        {
            data["changeNameViewed"] = "";
        }
        data["changeNameCount"] = ChangeNameCount.ToString();

        Action<UpdateUserDataResult> updateInfo = (updateResult) => {
            // do nothing
        };

        PlayFabClientAPI.UpdateUserData(new UpdateUserDataRequest { Data = data, Permission = UserDataPermission.Public }, updateInfo, PlayFabErrorCtrl.onError);
    }

    /// <summary>
    /// The prefix depends on whether the account is guest-only and is followed by 8 random
    /// alphanumeric characters.
    /// </summary>
    public static string GuestNameFromPlayerId()
    {
        string generatedPrefix = PlayFabAccountCtrl.IsGuestOnlyAccount() ? "Guest" : "Player";
        return generatedPrefix+PlayfabExtensions.GenerateRandomAlphanumericString(8);
    }
}
}
