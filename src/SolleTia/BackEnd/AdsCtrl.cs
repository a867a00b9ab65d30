using System;
using Core.PlayFab.Structures;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using UI.UGUI;
using UnityEngine;
using UnityEngine.Advertisements;

namespace SolleTia.BackEnd
{
    /// <summary>
    /// Rewarded video ads. The limits come from title data ("adsSettings"), the player's views left
    /// from read-only data ("adsPlayerInfo"): an ad can be watched while views are left and the
    /// player has fought enough battles since the last one. A watched ad is rewarded by cloud
    /// script with the ad's parameter.
    /// </summary>
    public static class AdsCtrl
    {
        public enum AdsType
        {
            GetSoftCurrencyAds,
            GetHardCurrencyAds,
            PremiumProlongAds,
            UpgradeSpeedUpAds,
            QuestAddProgressAds,
            WorkshopSpeedUpAds,
            PostCombatAds
        }

        public const string ADS_SETTINGS_KEY = "adsSettings";
        public const string ADS_PLAYER_INFO_KEY = "adsPlayerInfo";
        private const string REWARDED_PLACEMENT = "rewardedVideo";
        private const string REWARD_FUNCTION = "rewardAdsView";
        private const string LAST_ADS_BATTLES_PREFS_KEY = "LastSawAdsBattles";
        private const string LAST_ADS_TIME_PREFS_KEY = "LastSawAdsTime";

        public static Action OnAdsSettingsGeted;
        public static Action OnUpdateAdsInfo;

        private static AdsSettings settings;

        static AdsCtrl()
        {
            PlayFabTitleDataCtrl.OnTitleDataKeysUpdated += keys =>
            {
                if (keys.ContainsKey(ADS_SETTINGS_KEY))
                    ReadSettings();
            };
            PlayFabUserInfoCtrl.onUpdateReadOnlyData += () => OnUpdateAdsInfo?.Invoke();
            ReadSettings();
        }

        private static void ReadSettings()
        {
            if (PlayFabTitleDataCtrl.GetTitleDataValue(ADS_SETTINGS_KEY) == null)
                return;
            settings = PlayFabTitleDataCtrl.GetTitleDataValue<AdsSettings>(ADS_SETTINGS_KEY);
            if (settings != null)
                OnAdsSettingsGeted?.Invoke();
        }

        public static bool IsAdsSettingsGeted => settings != null;

        /// <summary>The player's ad views, or a full day's views when the back end has none yet.</summary>
        private static AdsPlayerInfo PlayerInfo
        {
            get
            {
                if (PlayFabUserInfoCtrl.userReadOnlyData.TryGetValue(ADS_PLAYER_INFO_KEY, out var record) && !string.IsNullOrEmpty(record.Value))
                    return JsonWrapper.DeserializeObject<AdsPlayerInfo>(record.Value);
                return new AdsPlayerInfo { AttemptsLeft = settings?.ViewsMaxCount ?? 0 };
            }
        }

        private static string BattlesPrefsKey => PlayFabCtrl.PlayFabId + LAST_ADS_BATTLES_PREFS_KEY;

        /// <summary>Battles still to fight before the next ad: ViewsForBattle after the last one watched.</summary>
        public static int BattlesLeftCount
        {
            get
            {
                if (settings == null || !PlayerPrefs.HasKey(BattlesPrefsKey))
                    return 0;
                var battlesSinceAds = PlayFabUserInfoCtrl.GetStatistic(PlayFabUserInfoCtrl.STAT_CODE_MATCH_COUNT) - PlayerPrefs.GetInt(BattlesPrefsKey);
                return Mathf.Max(0, settings.ViewsForBattle - battlesSinceAds);
            }
        }

        public static ShowAdsAvailability AdsAvailability
        {
            get
            {
                if (settings == null)
                    return ShowAdsAvailability.Waiting;
                if (PlayerInfo.AttemptsLeft <= 0)
                    return ShowAdsAvailability.NotAvailable;
                if (BattlesLeftCount > 0)
                    return ShowAdsAvailability.NeedMoreAttempts;
                return Advertisement.IsReady(REWARDED_PLACEMENT) ? ShowAdsAvailability.Available : ShowAdsAvailability.Waiting;
            }
        }

        /// <summary>
        /// An ad is loaded and the player has views left; the battles since the last ad count only
        /// when ignoreBattlesLimit is false.
        /// </summary>
        public static bool IsReadyRewardedAd(bool ignoreBattlesLimit)
        {
            if (settings == null || PlayerInfo.AttemptsLeft <= 0 || !Advertisement.IsReady(REWARDED_PLACEMENT))
                return false;
            return ignoreBattlesLimit || BattlesLeftCount == 0;
        }

        /// <summary>
        /// Shows an ad; one watched to the end is rewarded by the back end, and the callback hears
        /// whether the reward was granted.
        /// </summary>
        public static void ShowRewardedAds(AdsFunctionParameter parameter, Action<bool> callback)
        {
            if (!IsReadyRewardedAd(true))
            {
                callback?.Invoke(false);
                return;
            }

            Advertisement.Show(REWARDED_PLACEMENT, new ShowOptions
            {
                resultCallback = result =>
                {
                    if (result != ShowResult.Finished)
                    {
                        callback?.Invoke(false);
                        return;
                    }
                    RewardAdsView(parameter, callback);
                }
            });
        }

        private static void RewardAdsView(AdsFunctionParameter parameter, Action<bool> callback)
        {
            var request = new ExecuteCloudScriptRequest
            {
                FunctionName = REWARD_FUNCTION,
                FunctionParameter = parameter
            };

            PlayFabClientAPI.ExecuteCloudScript(request, result =>
            {
                if (!result.IsStatusOk())
                {
                    Core.Debug.LogErrorPlayFab("Ads reward: " + result.FunctionResult);
                    callback?.Invoke(false);
                    return;
                }
                PlayFabUserInfoCtrl.UpdateUserInfo(updated =>
                {
                    SaveLastSawAdsTime();
                    callback?.Invoke(true);
                });
            }, error =>
            {
                PlayFabErrorCtrl.onError(error);
                callback?.Invoke(false);
            });
        }

        /// <summary>Remembers when, and after how many battles, the player last watched an ad.</summary>
        public static void SaveLastSawAdsTime()
        {
            PlayerPrefs.SetInt(BattlesPrefsKey, PlayFabUserInfoCtrl.GetStatistic(PlayFabUserInfoCtrl.STAT_CODE_MATCH_COUNT));
            PlayerPrefs.SetString(PlayFabCtrl.PlayFabId + LAST_ADS_TIME_PREFS_KEY, PlayFabCtrl.ServerTime.Ticks.ToString());
            OnUpdateAdsInfo?.Invoke();
        }

        /// <summary>The button text of an ad of this type, e.g. key "advertisement_GetSoftCurrencyAds".</summary>
        public static string GetCommonAdsDescription(this AdsType adsType)
        {
            return Localization.Get("advertisement_" + adsType);
        }
    }
}
