/*
 * Holds the offers data: the raw JSON array plus a map from offer id to offer, with refresh checks
 * for cyclic and common offers. RefreshOffersList first removes the offers that fail NeedShowOffer
 * from the array. It then rebuilds the id map and records the end times of the non-cyclic offers.
 * NeedRefreshCommonOffers compares those end times with server time, and NeedRefreshCyclicOffers
 * compares the stored refresh timestamps with it.
 */
using JetBrains.Annotations;
using SolleTia.BackEnd;
using PlayFab.Json;
using System;
using System.Collections.Generic;

namespace UI.UGUI.Offers
{
    [Serializable]
    public class ReadOnlyDataOffersInfo
    {
        public JsonArray offers;
        /// <summary>
        /// Rebuilt from the filtered array on each RefreshOffersList; a later offer with the same
        /// id overwrites an earlier one.
        /// </summary>
        public Dictionary<String, JsonObject> Offers = new Dictionary<String, JsonObject>();

        public Int32 lastCyclicGenerateLevel;
        public Int64 currencyOffersRefreshTime;
        public Int64 contentOffersRefreshTime;

        public Boolean NeedRefreshCyclicOffers
        {
            get
            {
                // When all three values are zero, no refresh is requested.
                if (lastCyclicGenerateLevel == 0&&
                    currencyOffersRefreshTime == 0 &&
                    contentOffersRefreshTime == 0)
                    return false;
                // The refresh times are read as DateTime ticks and the earlier one is used. If
                // only one of them is 0, the result is DateTime.MinValue, which is never after
                // server time, so the property returns true.
                DateTime endtime = new DateTime(currencyOffersRefreshTime <
                                   contentOffersRefreshTime
                    ? currencyOffersRefreshTime
                    : contentOffersRefreshTime);
                return endtime <= PlayFabCtrl.ServerTime;
            }
        }

        // offers confige info
        private Dictionary<String, DateTime> commonOffersEndTimes = new Dictionary<String, DateTime>();

        /// <summary>
        /// True as soon as any recorded non-cyclic end time is earlier than the server time.
        /// </summary>
        public Boolean NeedRefreshCommonOffers
        {
            get {
                foreach ( var endtime in commonOffersEndTimes)
                    if (PlayFabCtrl.ServerTime > endtime.Value)
                        return true;
                return false;
            }
        }

        public void RefreshOffersList()
        {
            if (offers == null)
                return;

            // Offers that should not be shown are pruned from the raw array before the id map is
            // filled. Ids from an earlier call are cleared from the map first.
            ValidateOffersList();
            Offers.Clear();

            // Only entries whose "id" is a string are mapped; others stay in the array but cannot
            // be found by id.
            foreach (JsonObject catalogOfferJson in offers)
                if (catalogOfferJson["id"] is String id)
                    Offers[id] = catalogOfferJson;

            FillCommonEndTimes();
        }

        private void ValidateOffersList()
        {
            // Removals are collected first, so the array is not changed while it is being
            // enumerated.
            List<JsonObject> offersToRemove = new List<JsonObject>();
            foreach (JsonObject offersObject in offers)
                if (!offersObject.NeedShowOffer())
                    offersToRemove.Add(offersObject);
            foreach (JsonObject offerToRemove in offersToRemove)
                offers.Remove(offerToRemove);
        }


        private void FillCommonEndTimes()
        {
            commonOffersEndTimes.Clear();
            foreach (var offer in Offers)
            {
                DateTime? offerEndtime = offer.Value.ArrGet<DateTime?>("run.endtime");
                // Cyclic offers and offers without an end time are left out, so they never trigger
                // a common refresh.
                if (offerEndtime!=null && !offer.Value.IsCyclicOffer())
                    commonOffersEndTimes.Add(offer.Key,(DateTime)offerEndtime);
            }
        }
        
        
    }
}
