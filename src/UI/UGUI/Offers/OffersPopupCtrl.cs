/*
 * Decides which offer sets the popup shows, in what order, and whether popups may show at all.
 * ConfigureForPopup fills a static queue of offer types, filtered by each type's cooldown and by
 * whether matching offers exist; the popup panel then peeks NextOffersType and dequeues sets
 * through GetNextOffersSet until the queue is empty. Cooldowns are last-shown server times kept in
 * PlayerPrefs under the PlayFab id plus the type name. Configured blocks reconfiguring until
 * UnlockConfiguration, and the policy chosen at configuration changes both queue filtering and
 * what unlocking does.
 */
using System.Collections.Generic;
using System.Linq;
using PlayFab.Json;
using UnityEngine;
using Core;
using SolleTia.BackEnd;

namespace UI.UGUI.Offers
{
    public static class OffersPopupCtrl
    {
        public static bool CanShowNextOffers => currentShowQueue.Count > 0;
        /// <summary>
        /// Peek throws InvalidOperationException on an empty queue, so check CanShowNextOffers
        /// first.
        /// </summary>
        public static ShowedOfferType NextOffersType => currentShowQueue.Peek();


        public static bool Configured { get; private set; }

        private static Queue<ShowedOfferType> currentShowQueue = new Queue<ShowedOfferType>();
        /// <summary>
        /// Set by ShowPopupFromBanner for a common offer; GetCommonPopupOffers returns just that
        /// offer once and then clears it.
        /// </summary>
        private static string ConcreteOfferId { get; set; }

        public static bool CanShowOffresPopups { get; set; }
        /// <summary>
        /// While this is IgnoreWithReset, TryAddInQueue and CanShowAnyOfferInPopupByCooldown skip
        /// the existence and cooldown checks; UnlockConfiguration resets it to Unnown.
        /// </summary>
        private static CooldownPolicy LastUsedCooldownPolicy;

        public static bool CanShowMinerPopupByCooldown()
        {
            return NeedShowOfferInPopupByCooldown(ShowedOfferType.Miner);
        }

        public static void RefreshMinerCooldown()
        {
            RefreshCooldown(ShowedOfferType.Miner);
        }

        public static void RefreshAllOffersCooldown()
        {
            RefreshCooldown(ShowedOfferType.AllOffers);
        }

        public static void ConfigureForPopup(OffersPopupConfiguration configuration = OffersPopupConfiguration.Default, CooldownPolicy cooldownPolicy = CooldownPolicy.Consider)
        {
            // With Consider, nothing changes when no type passes its checks or a configuration is
            // already active; any other policy always rebuilds the queue.
            if (cooldownPolicy == CooldownPolicy.Consider)
            {
                if (!CanShowAnyOfferInPopupByCooldown())
                    return;

                if (Configured)
                    return;
            }

            Configured = true;
            // Stored before the queue is filled because TryAddInQueue reads it.
            LastUsedCooldownPolicy = cooldownPolicy;

            currentShowQueue.Clear();
            switch (configuration)
            {
                // An unknown configuration leaves Configured set with an empty queue.
                default:
                    return;
                // Queue order is display order: currency first, then content, then common.
                case OffersPopupConfiguration.Default:
                    TryAddInQueue(ShowedOfferType.Currency);
                    TryAddInQueue(ShowedOfferType.Content);
                    TryAddInQueue(ShowedOfferType.Common);
                    break;
                case OffersPopupConfiguration.CurrencyAndContent:
                    TryAddInQueue(ShowedOfferType.Currency);
                    TryAddInQueue(ShowedOfferType.Content);
                    break;
                case OffersPopupConfiguration.RandomOneOfCyclic:
                    // Random.value lies in [0, 1], so each type is picked about half the time;
                    // exactly 0.5 picks currency.
                    TryAddInQueue(Random.value > 0.5f ? ShowedOfferType.Content : ShowedOfferType.Currency);
                    break;
                case OffersPopupConfiguration.RandomOneOfCyclicAndCommon:
                    TryAddInQueue(Random.value > 0.5f ? ShowedOfferType.Content : ShowedOfferType.Currency);
                    TryAddInQueue(ShowedOfferType.Common);
                    break;
            }
        }

        public static void TryShowPopup()
        {
            WindowManager.CheckCustomWindows();
        }

        public static void UnlockConfiguration()
        {
            Configured = false;

            // Under IgnoreWithReset the queue skipped cooldowns, so unlocking stamps the common,
            // content and currency cooldowns with the current server time.
            if (LastUsedCooldownPolicy == CooldownPolicy.IgnoreWithReset)
                RefreshAllOffersCooldowns();

            CanShowOffresPopups = false;
            LastUsedCooldownPolicy = CooldownPolicy.Unnown;
        }

        public static void TryAddInQueue(ShowedOfferType offerType)
        {
            // Under IgnoreWithReset a type is queued even with no matching offers; its set then
            // comes back null or empty, and the panel skips it.
            if (LastUsedCooldownPolicy == CooldownPolicy.IgnoreWithReset || CanShowOffer(offerType))
                currentShowQueue.Enqueue(offerType);
        }

        public static void ShowPopupFromBanner(string offerId)
        {
            // A banner for an offer no longer in the dictionary logs an error and opens nothing.
            if (!PlayFabOffersCtrl.Offers.ContainsKey(offerId))
            {
                Core.Debug.LogErrorUI("Не могу отрисовать оффер! Нет таких больше. Ид = " + offerId);
                return;
            }

            // Replaces any configured queue with the one type matching the banner's offer;
            // currency and content show their whole sets, while a common offer is shown alone
            // through ConcreteOfferId.
            currentShowQueue.Clear();
            JsonObject offer = PlayFabOffersCtrl.Offers[offerId];

            if (OffersConfigureHelper.IsCurrencyOffer(offer))
            {
                currentShowQueue.Enqueue(ShowedOfferType.Currency);
            }
            else if (OffersConfigureHelper.IsContentOffer(offer))
            {
                currentShowQueue.Enqueue(ShowedOfferType.Content);
            }
            else
            {
                ConcreteOfferId = offerId;
                currentShowQueue.Enqueue(ShowedOfferType.Common);
            }

            WindowManager.GetWindow<OffersPopupPanel>().ShowWindow();
        }

        public static bool CanShowAnyOfferInPopupByCooldown()
        {
            // Checking stops at the first type that passes, and CanShowOffer tests existence
            // before cooldown, so a missing cooldown key is stamped only for a type that is
            // reached and has matching offers; AllOffers is never stamped here.
            if (LastUsedCooldownPolicy == CooldownPolicy.IgnoreWithReset)
                return true;

            if (CanShowOffer(ShowedOfferType.AllOffers))
                return true;

            if (CanShowOffer(ShowedOfferType.Common))
                return true;

            if (CanShowOffer(ShowedOfferType.Content))
                return true;

            if (CanShowOffer(ShowedOfferType.Currency))
                return true;

            return false;
        }

        public static bool CanShowOffer(ShowedOfferType offerType)
        {
            return OffersForPopupExists(offerType) && NeedShowOfferInPopupByCooldown(offerType);
        }

        public static List<JsonObject> GetNextOffersSet()
        {
            // Returns null on an empty queue; otherwise the type is dequeued even if its set turns
            // out empty.
            if (currentShowQueue.Count <= 0)
                return null;

            return GetOffersSetByType(currentShowQueue.Dequeue());
        }

        private static List<JsonObject> GetOffersSetByType(ShowedOfferType offerType)
        {
            switch (offerType)
            {
                case ShowedOfferType.Common:
                    return GetCommonPopupOffers();
                case ShowedOfferType.Content:
                case ShowedOfferType.Currency:
                    return GetPopupOffersByType(offerType);
            }

            // Miner and AllOffers have no popup set and yield null.
            return null;
        }

        private static List<JsonObject> GetCommonPopupOffers()
        {
            List<JsonObject> commonOffers = new List<JsonObject>();
            foreach (var offer in PlayFabOffersCtrl.Offers)
            {
                // A pending ConcreteOfferId wins over the random pick as soon as it is met, and is
                // cleared so it is used once.
                if (ConcreteOfferId == offer.Key)
                {
                    ConcreteOfferId = null;
                    return new List<JsonObject>() { offer.Value };
                }

                if (OffersConfigureHelper.NeedShowCommonOfferPopup(offer.Value))
                    commonOffers.Add(offer.Value);
            }

            if (commonOffers.Count <= 0)
                return null;

            // Random.Range with ints excludes the upper bound, so with 3 eligible offers the index
            // is 0, 1 or 2.
            JsonObject randomCommonOffer = commonOffers[Random.Range(0, commonOffers.Count)];
            return new List<JsonObject>() { randomCommonOffer };
        }

        private static List<JsonObject> GetPopupOffersByType(ShowedOfferType offerType)
        {
            // Matches each offer's "type" field against the requested type; the result can be
            // empty but is never null.
            return PlayFabOffersCtrl.Offers.Values.Where(offer =>
            {
                string type = offer.ArrGet<string>("type");

                if (type == "currency" && offerType == ShowedOfferType.Currency)
                    return true;

                if (type == "content" && offerType == ShowedOfferType.Content)
                    return true;

                return false;
            }).ToList();
        }

        private static bool NeedShowOfferInPopupByCooldown(ShowedOfferType offerType)
        {
            // The key is the PlayFab id followed by the enum name, so cooldowns are kept per
            // player and per type.
            string keyForCooldown = PlayFabCtrl.PlayFabId + offerType;
            if (PlayerPrefs.HasKey(keyForCooldown))
            {
                var lastShowedTime = MathHelper.ToDateTimeFromJavaMilliseconds(long.Parse(PlayerPrefs.GetString(keyForCooldown)));
                var offerCooldown = GetPopupCooldown(offerType);
                // One hour is taken off server time, so a type becomes showable an hour after its
                // cooldown ends. Example: cooldown 6 h, last shown 10:00; at 16:30 the test is
                // 16:00 < 15:30, false, and at 17:30 it is 16:00 < 16:30, true.
                return lastShowedTime + offerCooldown < PlayFabCtrl.ServerTime - new System.TimeSpan(1, 0, 0);
            }
            else
            {
                // With no stored time the type may show now; for types other than Miner and
                // AllOffers the current time is stored at once, so their cooldown starts from this
                // check.
                if (offerType != ShowedOfferType.Miner && offerType != ShowedOfferType.AllOffers)
                    RefreshCooldown(offerType);

                return true;
            }
        }

        private static void RefreshAllOffersCooldowns()
        {
            RefreshCooldown(ShowedOfferType.Common);
            RefreshCooldown(ShowedOfferType.Content);
            RefreshCooldown(ShowedOfferType.Currency);
        }

        public static void RefreshCooldown(ShowedOfferType offerType)
        {
            // Stores server time as JavaScript epoch milliseconds in a string; Save writes
            // PlayerPrefs to disk immediately.
            PlayerPrefs.SetString(PlayFabCtrl.PlayFabId + offerType, MathHelper.ToJavaScriptMilliseconds(PlayFabCtrl.ServerTime).ToString());
            PlayerPrefs.Save();
        }

        private static System.TimeSpan GetPopupCooldown(ShowedOfferType offerType)
        {
            switch (offerType)
            {
                case ShowedOfferType.Common:
                    return PlayFabOffersCtrl.OffersCooldowns.CommonCooldown;
                case ShowedOfferType.Content:
                    return PlayFabOffersCtrl.OffersCooldowns.ContentCooldown;
                case ShowedOfferType.Currency:
                    return PlayFabOffersCtrl.OffersCooldowns.CurrencyCooldown;
                case ShowedOfferType.Miner:
                    return PlayFabOffersCtrl.OffersCooldowns.MinerCooldown;
                case ShowedOfferType.AllOffers:
                    return PlayFabOffersCtrl.OffersCooldowns.AllOffersCooldown;
            }

            // Any other type gets a zero cooldown, so only the one-hour offset applies.
            return new System.TimeSpan(0);
        }

        private static bool OffersForPopupExists(ShowedOfferType offerType)
        {
            switch (offerType)
            {
                case ShowedOfferType.Common:
                    foreach (var offer in PlayFabOffersCtrl.Offers)
                        if (OffersConfigureHelper.NeedShowCommonOfferPopup(offer.Value))
                            return true;

                    return false;
                case ShowedOfferType.Content:
                    foreach (var offer in PlayFabOffersCtrl.Offers)
                        if (OffersConfigureHelper.IsContentOffer(offer.Value))
                            return true;

                    return false;
                case ShowedOfferType.Currency:
                    foreach (var offer in PlayFabOffersCtrl.Offers)
                        if (OffersConfigureHelper.IsCurrencyOffer(offer.Value))
                            return true;

                    return false;
                // AllOffers counts as available when any cyclic offer exists.
                case ShowedOfferType.AllOffers:
                    foreach (var offer in PlayFabOffersCtrl.Offers)
                        if (OffersConfigureHelper.IsCyclicOffer(offer.Value))
                            return true;

                    return false;
            }

            return false;
        }
    }
}
