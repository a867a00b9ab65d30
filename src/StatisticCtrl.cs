/*
 * Sends GameAnalytics design events whose names are joined with colons. StartLoginProgress stores
 * the login method and start time; later SetLoginProgress and BreakLoginProgress calls name their
 * events after that method and send the seconds since then. Without a start, the method shows as
 * "Unknown" and the time counts from the app's start, because loginStartTime stays 0. Other events
 * stand alone.
 */
using Core.ScenesManagment;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The funnels of the login, account, purchase, scene loading and first characters, sent as
/// GameAnalytics design events named "Part:Step:State". The login steps carry the seconds since
/// the login started.
/// </summary>
public static class StatisticCtrl
{
    /// <summary>
    /// Members become part of event names through ToString, so renaming one changes the events
    /// sent.
    /// </summary>
    public enum AccountAuthenticationType
    {
        DeviceId,
        Standart,
        GooglPlay,
        GameCenter,
        VKontakte
    }

    /// <summary>The login's steps, in the order they are reached.</summary>
    public enum LoginProgress
    {
        Authenticated,
        ChangeName,
        LoadBasic,
        VersionControll,
        PhotonConnected
    }

    /// <summary>
    /// Null before StartLoginProgress and after BreakLoginProgress.
    /// </summary>
    private static AccountAuthenticationType? loginType;
    private static float loginStartTime;

    private static void Send(string eventName)
    {
        GameAnalytics.NewDesignEvent(eventName);
    }

    private static void Send(string eventName, float value)
    {
        GameAnalytics.NewDesignEvent(eventName, value);
    }

    private static string LoginName
    {
        get { return "Login:" + (loginType.HasValue ? loginType.Value.ToString() : "Unknown"); }
    }

    #region Login

    public static void StartLoginProgress(AccountAuthenticationType type)
    {
        loginType = type;
        loginStartTime = Time.realtimeSinceStartup;
        Send(LoginName + ":Start");
    }

    public static void SetLoginProgress(LoginProgress progress, string state = null)
    {
        // Example: progress Authenticated with state "Ok", 3.2 s after the start, sends
        // "Login:DeviceId:Authenticated:Ok" with the value 3.2; without a state, the last part is
        // left off.
        Send(LoginName + ":" + progress + (string.IsNullOrEmpty(state) ? "" : ":" + state),
            Time.realtimeSinceStartup - loginStartTime);
    }

    /// <summary>With the attempt's number as the value, e.g. the name entered at the second try.</summary>
    public static void SetLoginProgress(LoginProgress progress, string state, int attempt)
    {
        // Unlike the overload above, the value is the attempt count, not the elapsed time.
        Send(LoginName + ":" + progress + ":" + state, attempt);
    }

    public static void BreakLoginProgress()
    {
        Send(LoginName + ":Break", Time.realtimeSinceStartup - loginStartTime);
        loginType = null;
    }

    public static void AutoLoginProgress(string state)
    {
        Send("AutoLogin:" + state);
    }

    #endregion

    #region Account

    public static void AccauntUserPanelActivated()
    {
        Send("Account:UserPanelActivated");
    }

    public static void AccauntCreated(AccountAuthenticationType type)
    {
        Send("Account:Created:" + type);
    }

    public static void AccountLogin(AccountAuthenticationType type)
    {
        Send("Account:Login:" + type);
    }

    public static void AccountNotLogin(AccountAuthenticationType type)
    {
        Send("Account:NotLogin:" + type);
    }

    public static void LogPlayerLevel(int oldLevel, int newLevel)
    {
        // The value is the number of levels gained: going from 4 to 6 sends "Account:LevelUp:6"
        // with the value 2.
        Send("Account:LevelUp:" + newLevel, newLevel - oldLevel);
    }

    public static void StartCharacterGeting(int characterNumber)
    {
        Send("Character:Start:" + characterNumber);
    }

    public static void NewCharacterGeted(int characterNumber, string characterId)
    {
        Send("Character:Got:" + characterNumber + ":" + characterId);
    }

    #endregion

    #region Purchases

    public static void AddPurchaseEvent(string itemName)
    {
        Send("Purchase:Success:" + itemName);
    }

    public static void AddPurchaseFailEvent(string itemName)
    {
        Send("Purchase:Fail:" + itemName);
    }

    /// <summary>The store product bought, with its price as the store gives it.</summary>
    public static void SendPurchaseEvent(Product product)
    {
        if (product == null)
            return;
        // The store's decimal price becomes a float, and the event is named by the store-specific
        // id.
        Send("Purchase:Store:" + product.definition.storeSpecificId, (float)product.metadata.localizedPrice);
    }

    #endregion

    #region Game

    public static void ReportEventTutorial(string step)
    {
        Send("Tutorial:" + step);
    }

    public static void AbortMatchMaking()
    {
        Send("Matchmaking:Abort");
    }

    public static void ExitFromIngame()
    {
        Send("Battle:Exit");
    }

    public static void SceneLoadingProgress(SceneType sceneType, string state)
    {
        // The value is the seconds since the app started, not since this scene began loading.
        Send("SceneLoading:" + sceneType + ":" + state, Time.realtimeSinceStartup);
    }

    #endregion
}
