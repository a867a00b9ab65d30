/*
 * Sends a coupon code to PlayFab's RedeemCoupon API under the given catalog version, passing the
 * caller's success and failure callbacks straight through.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using PlayFab;
using PlayFab.ClientModels;

namespace SolleTia.BackEnd
{
    public class PlayFabRedeemCtrl
    {
        public static void RedeemCoupon(string couponCode, string packageName, Action<RedeemCouponResult> logSuccess, Action<PlayFabError> logFailure)
        {
            var newRequest = new RedeemCouponRequest();
            newRequest.CatalogVersion = packageName;
            newRequest.CouponCode = couponCode;
            PlayFabClientAPI.RedeemCoupon(newRequest, logSuccess, logFailure);
        }
    }
}
