/*
 * Reads premium status from the "premiumTime" read-only value, a Java-millisecond timestamp that
 * is compared with PlayFab server time. Premium items found in the inventory are activated through
 * the activatePremium CloudScript. After activation, chest containers and user info are refreshed,
 * and onChange and onBuy are raised once the user info arrives.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using PlayFab;
using PlayFab.ClientModels;
using UI.UGUI;

namespace SolleTia.BackEnd
{
    public class PlayFabPremiumCtrl
    {
        public const string CODE_PREMIUM_TIME = "premiumTime";
        public const string CODE_PREMIUM_ITEM_CLASS = "premium";
        public static Action onChange;
        public static Action onBuy;


        public static bool UserHasPremium()
        {
            if (!PlayFabUserInfoCtrl.userReadOnlyData.ContainsKey(PlayFabPremiumCtrl.CODE_PREMIUM_TIME))
                return false;

            // long.Parse throws on a non-numeric value. Premium counts as active only while the
            // expiry is strictly later than server time.
            DateTime premiumDate = PlayFabUtilities.ToDateTimeFromJavaMilliseconds(long.Parse(PlayFabUserInfoCtrl.userReadOnlyData[PlayFabPremiumCtrl.CODE_PREMIUM_TIME].Value));
            return (premiumDate - PlayFabCtrl.ServerTime).TotalSeconds > 0d;
        }

        public static TimeSpan GetUserPremiumTime()
        {
            // A missing key returns minus one second, so callers see a negative span, just as for
            // an expired premium.
            if (!PlayFabUserInfoCtrl.userReadOnlyData.ContainsKey(PlayFabPremiumCtrl.CODE_PREMIUM_TIME))
                return new TimeSpan(0,0,0,-1);

            DateTime premiumDate = PlayFabUtilities.ToDateTimeFromJavaMilliseconds(long.Parse(PlayFabUserInfoCtrl.userReadOnlyData[PlayFabPremiumCtrl.CODE_PREMIUM_TIME].Value));
            // Negative once premium has expired.
            TimeSpan timeLeft = premiumDate - PlayFabCtrl.ServerTime;
            
            return timeLeft;
        }

        public static bool IsPremiumItem(CatalogItem catalogItem)
        {
            if (catalogItem.ItemClass == CODE_PREMIUM_ITEM_CLASS)        
                return true;
            
            return false;
        }

        public static bool IsPremiumItem(ItemInstance itemInstance)
        {
            if (itemInstance.ItemClass == CODE_PREMIUM_ITEM_CLASS)        
                return true;
            
            return false;
        }

        public static void FindAndApplyPremiums()
        {
            var premiumItems = PlayFabInventoryCtrl.GetItemsByClass(CODE_PREMIUM_ITEM_CLASS);

            if (premiumItems != null && premiumItems.Count > 0)
            {
               // Each call activates only the first premium item.
               ApplyPremiumItem(premiumItems[0]);
            }
        }

        protected static void ApplyPremiumItem(ItemInstance item)
        {
            var request = new ExecuteCloudScriptRequest();
            request.FunctionName = "activatePremium";
            // The instance id tells the script which inventory item to activate.
            request.FunctionParameter = new { pAddInstanceID = item.ItemInstanceId};
            // Define callbacks
            var OnSuccess = new Action<ExecuteCloudScriptResult>((PlayFab.ClientModels.ExecuteCloudScriptResult result) =>
            {
                try
                {
                    // Fires both events once the user info refresh completes, whatever its result.
                    var infoCallback = new Action<bool>((infoResult) =>
                    {
                        onChange?.Invoke();
                        onBuy?.Invoke();
                    });


                    // The chest refresh is started without waiting for it to finish.
                    PlayFabChestsCtrl.UpdateChestContainersInfo();
                    PlayFabUserInfoCtrl.UpdateUserInfo(infoCallback,true, true);
                }
                catch (Exception e)
                {
                    Debug.LogError("Finish parse: " + result.FunctionResult + " || " + e);
                }
            });
            var OnFail = new Action<PlayFabError>((PlayFabError error) =>
            {
                PlayFabErrorCtrl.onError(error);
            });

            // Execute (CloudScript)
            PlayFabClientAPI.ExecuteCloudScript(request, OnSuccess, OnFail);
        }
    }
}
